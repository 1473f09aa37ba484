/*
 * Describes the ReportBatchLine table, whose rows carry a ReportBatchRecordID and a Zone text. It
 * pairs the table with an adapter that inserts lines without a RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ReportBatchLineDataSet : DataSet
    {
        public class ReportBatchLineDataTable : TypedTable<ReportBatchLineRow>
        {
            public ReportBatchLineDataTable()
                : base("ReportBatchLine", "RecordID", "RecordID", typeof(int), "ReportBatchRecordID", typeof(int), "Zone", typeof(string))
            {
            }
        }

        public class ReportBatchLineRow : TypedRow
        {
            internal ReportBatchLineRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ReportBatchLineDataSetTableAdapters
{
    public class ReportBatchLineTableAdapter : TableAdapterBase<ReportBatchLineDataSet.ReportBatchLineDataTable>
    {
        /// <summary>
        /// The names follow the order of Insert's parameters: first the batch id, then the zone.
        /// </summary>
        public ReportBatchLineTableAdapter()
            : base("ReportBatchRecordID,Zone")
        {
        }

        public int Insert(int reportBatchRecordID, string zone) =>
            InsertRow(reportBatchRecordID, zone);
    }
}
