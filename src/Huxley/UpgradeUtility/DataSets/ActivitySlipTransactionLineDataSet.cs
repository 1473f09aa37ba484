/*
 * Declares the ActivitySlipTransactionLine table, whose rows link an ActivitySlipTransactionId to
 * an ActivitySlipId with an amount, units, a cost and an adjustment. Lines are inserted through an
 * adapter whose column list omits RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivitySlipTransactionLineDataSet : DataSet
    {
        public class ActivitySlipTransactionLineDataTable : TypedTable<ActivitySlipTransactionLineRow>
        {
            public ActivitySlipTransactionLineDataTable()
                : base("ActivitySlipTransactionLine", "RecordID", "RecordID", typeof(int), "ActivitySlipTransactionId", typeof(int),
                    "Amount", typeof(decimal), "Units", typeof(decimal), "Cost", typeof(decimal), "Adjustment", typeof(decimal),
                    "ActivitySlipId", typeof(int))
            {
            }
        }

        public class ActivitySlipTransactionLineRow : TypedRow
        {
            internal ActivitySlipTransactionLineRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipTransactionLineDataSetTableAdapters
{
    public class ActivitySlipTransactionLineTableAdapter : TableAdapterBase<ActivitySlipTransactionLineDataSet.ActivitySlipTransactionLineDataTable>
    {
        /// <summary>
        /// This list names six columns and excludes RecordID; Insert's six arguments fill them by
        /// position. Reordering this string without reordering the call would put values in the
        /// wrong columns, for example units into Amount.
        /// </summary>
        public ActivitySlipTransactionLineTableAdapter()
            : base("ActivitySlipTransactionId,Amount,Units,Cost,Adjustment,ActivitySlipId")
        {
        }

        /// <summary>
        /// Only cost is nullable; amount, units and adjustment must be given. Unlike the
        /// transaction adapter, this one calls InsertRow, not InsertIdentity.
        /// </summary>
        public int Insert(int activitySlipTransactionId, decimal amount, decimal units, decimal? cost, decimal adjustment, int activitySlipId) =>
            InsertRow(activitySlipTransactionId, amount, units, cost, adjustment, activitySlipId);
    }
}
