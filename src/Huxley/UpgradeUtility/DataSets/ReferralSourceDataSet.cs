/*
 * Describes the two-column ReferralSource table and an adapter whose Insert writes both of its
 * columns.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ReferralSourceDataSet : DataSet
    {
        public class ReferralSourceDataTable : TypedTable<ReferralSourceRow>
        {
            public ReferralSourceDataTable()
                : base("ReferralSource", "RecordID", "RecordID", typeof(int), "Description", typeof(string))
            {
            }
        }

        public class ReferralSourceRow : TypedRow
        {
            internal ReferralSourceRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ReferralSourceDataSetTableAdapters
{
    public class ReferralSourceTableAdapter : TableAdapterBase<ReferralSourceDataSet.ReferralSourceDataTable>
    {
        /// <summary>
        /// No column list reaches the base constructor, so the caller supplies RecordID along with
        /// the description.
        /// </summary>
        public int Insert(int recordID, string description) =>
            InsertRow(recordID, description);
    }
}
