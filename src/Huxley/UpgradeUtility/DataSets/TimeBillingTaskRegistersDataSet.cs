/*
 * Maps the ActivityHistory table under TimeBillingTaskRegisters names and inserts rows one at a
 * time from an ActivityId and a Year. The adapter's SQL targets ActivityHistory.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TimeBillingTaskRegistersDataSet : DataSet
    {
        public class TimeBillingTaskRegistersDataTable : TypedTable<TimeBillingTaskRegistersRow>
        {
            public TimeBillingTaskRegistersDataTable()
                : base("ActivityHistory", "RecordID", "RecordID", typeof(int), "ActivityId", typeof(int), "Year", typeof(int))
            {
            }
        }

        public class TimeBillingTaskRegistersRow : TypedRow
        {
            internal TimeBillingTaskRegistersRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeBillingTaskRegistersDataSetTableAdapters
{
    public class TimeBillingTaskRegistersTableAdapter : TableAdapterBase<TimeBillingTaskRegistersDataSet.TimeBillingTaskRegistersDataTable>
    {
        public TimeBillingTaskRegistersTableAdapter()
            : base("ActivityId,Year")
        {
        }

        public int Insert(int activityId, int year) =>
            InsertRow(activityId, year);
    }
}
