/*
 * Describes the ReportBatch table, which holds a RecordID and a Name, and an adapter that inserts
 * a batch by its name alone.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ReportBatchDataSet : DataSet
    {
        public class ReportBatchDataTable : TypedTable<ReportBatchRow>
        {
            public ReportBatchDataTable()
                : base("ReportBatch", "RecordID", "RecordID", typeof(int), "Name", typeof(string))
            {
            }
        }

        public class ReportBatchRow : TypedRow
        {
            internal ReportBatchRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ReportBatchDataSetTableAdapters
{
    public class ReportBatchTableAdapter : TableAdapterBase<ReportBatchDataSet.ReportBatchDataTable>
    {
        /// <summary>
        /// Only Name is listed, so inserts leave RecordID out.
        /// </summary>
        public ReportBatchTableAdapter()
            : base("Name")
        {
        }

        public int Insert(string name) =>
            InsertRow(name);
    }
}
