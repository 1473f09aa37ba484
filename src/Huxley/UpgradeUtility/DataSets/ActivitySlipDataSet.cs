/*
 * Declares the ActivitySlip table and inserts rows with a RecordID chosen by the caller.
 * ActivitySlipDataTable declares RecordID plus columns for provider and customer cards, the
 * activity, unit and amount counts, start and end times, job, payroll category and hours paid. The
 * row class adds no accessors of its own. ActivitySlipTableAdapter.Insert takes one argument per
 * column, in the table's declared order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivitySlipDataSet : DataSet
    {
        public class ActivitySlipDataTable : TypedTable<ActivitySlipRow>
        {
            /// <summary>
            /// The arguments are the table name, RecordID named on its own, then alternating column
            /// name and type pairs. Date, StartTime and EndTime are DateTime, the counts, rates and
            /// amounts are decimal, and ExpenseDuration is int.
            /// </summary>
            public ActivitySlipDataTable()
                : base("ActivitySlip", "RecordID", "RecordID", typeof(int), "ProviderCardId", typeof(int), "Identifier", typeof(string),
                    "Date", typeof(DateTime), "CustomerCardId", typeof(int), "ActivityId", typeof(int), "UnitCount", typeof(decimal),
                    "ExternalReference", typeof(string), "AdjustmentCount", typeof(decimal), "AlreadyBilledCount", typeof(decimal),
                    "Rate", typeof(decimal), "AdjustmentAmount", typeof(decimal), "AlreadyBilledAmount", typeof(decimal),
                    "StartTime", typeof(DateTime), "EndTime", typeof(DateTime), "JobId", typeof(int), "PayrollCategoryId", typeof(int),
                    "Notes", typeof(string), "HoursPaidAmount", typeof(decimal), "HoursPaid", typeof(decimal), "ExpenseDuration", typeof(int))
            {
            }
        }

        public class ActivitySlipRow : TypedRow
        {
            internal ActivitySlipRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipDataSetTableAdapters
{
    public class ActivitySlipTableAdapter : TableAdapterBase<ActivitySlipDataSet.ActivitySlipDataTable>
    {
        /// <summary>
        /// Values are passed by position, so the parameter order must track the column order above.
        /// Among the value types, only customerCardId, startTime, endTime, jobId, payrollCategoryId
        /// and expenseDuration are nullable; the rest must be given.
        /// </summary>
        public int Insert(int recordID, int providerCardId, string identifier, DateTime date, int? customerCardId, int activityId, decimal unitCount,
            string externalReference, decimal adjustmentCount, decimal alreadyBilledCount, decimal rate, decimal adjustmentAmount,
            decimal alreadyBilledAmount, DateTime? startTime, DateTime? endTime, int? jobId, int? payrollCategoryId, string notes,
            decimal hoursPaidAmount, decimal hoursPaid, int? expenseDuration) =>
            InsertRow(recordID, providerCardId, identifier, date, customerCardId, activityId, unitCount, externalReference, adjustmentCount,
                alreadyBilledCount, rate, adjustmentAmount, alreadyBilledAmount, startTime, endTime, jobId, payrollCategoryId, notes,
                hoursPaidAmount, hoursPaid, expenseDuration);
    }
}
