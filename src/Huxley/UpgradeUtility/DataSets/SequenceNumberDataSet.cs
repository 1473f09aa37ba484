/*
 * Maps the SequenceNumber table, a RecordID key with one LastNumber counter, and adds counters
 * through an adapter whose inserts write only LastNumber.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SequenceNumberDataSet : DataSet
    {
        public class SequenceNumberDataTable : TypedTable<SequenceNumberRow>
        {
            public SequenceNumberDataTable()
                : base("SequenceNumber", "RecordID", "RecordID", typeof(int), "LastNumber", typeof(int))
            {
            }
        }

        public class SequenceNumberRow : TypedRow
        {
            internal SequenceNumberRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SequenceNumberDataSetTableAdapters
{
    public class SequenceNumberTableAdapter : TableAdapterBase<SequenceNumberDataSet.SequenceNumberDataTable>
    {
        /// <summary>
        /// Listing only LastNumber keeps RecordID out of inserts, which is why Insert below takes a
        /// single argument.
        /// </summary>
        public SequenceNumberTableAdapter()
            : base("LastNumber")
        {
        }

        /// <summary>Inserts a sequence number and returns its new RecordID.</summary>
        public int Insert(int lastNumber) =>
            InsertIdentity(lastNumber);
    }
}
