/*
 * Declares the ActivityTransactionLine table, whose lines tie an ActivityId to an
 * ActivityTransactionId with an amount, units, rate, charge rate, quote and actual cost. Lines are
 * inserted through an adapter whose column list leaves out RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivityTransactionLineDataSet : DataSet
    {
        public class ActivityTransactionLineDataTable : TypedTable<ActivityTransactionLineRow>
        {
            public ActivityTransactionLineDataTable()
                : base("ActivityTransactionLine", "RecordID", "RecordID", typeof(int), "ActivityId", typeof(int),
                    "ActivityTransactionId", typeof(int), "Amount", typeof(decimal), "Units", typeof(decimal), "Rate", typeof(decimal),
                    "ChargeRate", typeof(decimal), "Quote", typeof(double), "ActualCost", typeof(decimal))
            {
            }
        }

        public class ActivityTransactionLineRow : TypedRow
        {
            internal ActivityTransactionLineRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityTransactionLineDataSetTableAdapters
{
    public class ActivityTransactionLineTableAdapter : TableAdapterBase<ActivityTransactionLineDataSet.ActivityTransactionLineDataTable>
    {
        /// <summary>
        /// The eight names here line up one for one with Insert's eight arguments. Only
        /// activityTransactionId is required; every other argument is nullable.
        /// </summary>
        public ActivityTransactionLineTableAdapter()
            : base("ActivityId,ActivityTransactionId,Amount,Units,Rate,ChargeRate,Quote,ActualCost")
        {
        }

        /// <summary>
        /// Parameter types mirror the column types: quote is double to match the Quote column,
        /// while the amount, units, rate and cost columns are decimal.
        /// </summary>
        public int Insert(int? activityId, int activityTransactionId, decimal? amount, decimal? units, decimal? rate, decimal? chargeRate,
            double? quote, decimal? actualCost) =>
            InsertRow(activityId, activityTransactionId, amount, units, rate, chargeRate, quote, actualCost);
    }
}
