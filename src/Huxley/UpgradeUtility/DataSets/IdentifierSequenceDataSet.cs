/*
 * Defines the IdentifierSequence table and an adapter that inserts one sequence definition per
 * call, with RecordID neither listed nor passed.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class IdentifierSequenceDataSet : DataSet
    {
        public class IdentifierSequenceDataTable : TypedTable<IdentifierSequenceRow>
        {
            public IdentifierSequenceDataTable()
                : base("IdentifierSequence", "RecordID", "RecordID", typeof(int), "SequenceType", typeof(short), "Prefix", typeof(string),
                    "SequenceNumberRecordID", typeof(int), "AccountRecordID", typeof(int), "EventType", typeof(short), "MaxValue", typeof(long),
                    "Format", typeof(string))
            {
            }
        }

        public class IdentifierSequenceRow : TypedRow
        {
            internal IdentifierSequenceRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.IdentifierSequenceDataSetTableAdapters
{
    public class IdentifierSequenceTableAdapter : TableAdapterBase<IdentifierSequenceDataSet.IdentifierSequenceDataTable>
    {
        /// <summary>
        /// Names seven columns in Insert's order; SequenceType and EventType are shorts and
        /// MaxValue is a long, matching the table's types.
        /// </summary>
        public IdentifierSequenceTableAdapter()
            : base("SequenceType,Prefix,SequenceNumberRecordID,AccountRecordID,EventType,MaxValue,Format")
        {
        }

        /// <summary>
        /// accountRecordID is the only nullable argument; prefix and format are strings and may be
        /// null, while the rest are required.
        /// </summary>
        public int Insert(short sequenceType, string prefix, int sequenceNumberRecordID, int? accountRecordID, short eventType, long maxValue, string format) =>
            InsertRow(sequenceType, prefix, sequenceNumberRecordID, accountRecordID, eventType, maxValue, format);
    }
}
