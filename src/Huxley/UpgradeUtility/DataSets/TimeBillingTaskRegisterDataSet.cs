/*
 * Maps the PeriodicActivityHistory table under TimeBillingTaskRegister names and inserts its rows
 * one at a time. Every statement the adapter builds uses the table name given to the typed table,
 * not the class name.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TimeBillingTaskRegisterDataSet : DataSet
    {
        public class TimeBillingTaskRegisterDataTable : TypedTable<TimeBillingTaskRegisterRow>
        {
            public TimeBillingTaskRegisterDataTable()
                : base("PeriodicActivityHistory", "RecordID", "RecordID", typeof(int), "ActivityHistoryId", typeof(int), "Units", typeof(decimal),
                    "SalesAmount", typeof(decimal), "CostOfSalesAmount", typeof(decimal), "Period", typeof(int))
            {
            }
        }

        public class TimeBillingTaskRegisterRow : TypedRow
        {
            internal TimeBillingTaskRegisterRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeBillingTaskRegisterDataSetTableAdapters
{
    public class TimeBillingTaskRegisterTableAdapter : TableAdapterBase<TimeBillingTaskRegisterDataSet.TimeBillingTaskRegisterDataTable>
    {
        public TimeBillingTaskRegisterTableAdapter()
            : base("ActivityHistoryId,Units,SalesAmount,CostOfSalesAmount,Period")
        {
        }

        public int Insert(int activityHistoryId, decimal units, decimal salesAmount, decimal costOfSalesAmount, int period) =>
            InsertRow(activityHistoryId, units, salesAmount, costOfSalesAmount, period);
    }
}
