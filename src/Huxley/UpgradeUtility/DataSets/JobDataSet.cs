/*
 * Declares the job table, which holds opening income, cost and expense figures, a completion
 * percentage, start and end dates, ParentPtr, a customer id, flags, a code, four description lines
 * and two cached budget totals. The rows add no properties. The adapter relies on the base's
 * parameterless constructor and inserts a job with a caller-chosen RecordID through InsertRow.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JobDataSet : DataSet
    {
        public class JobDataTable : TypedTable<JobRow>
        {
            /// <summary>
            /// The table has nineteen columns with RecordID first. PercentCompleted is a double,
            /// while the money figures are decimal.
            /// </summary>
            public JobDataTable()
                : base("Job", "RecordID", "RecordID", typeof(int), "OpenIncome", typeof(decimal), "OpenCosts", typeof(decimal),
                    "OpenExpenses", typeof(decimal), "PercentCompleted", typeof(double), "StartDate", typeof(DateTime), "EndDate", typeof(DateTime),
                    "ParentPtr", typeof(int), "CustomerId", typeof(int), "IsTaxable", typeof(bool), "IsHeader", typeof(bool), "Code", typeof(string),
                    "IsActive", typeof(bool), "Description1", typeof(string), "Description2", typeof(string), "Description3", typeof(string),
                    "Description4", typeof(string), "CachedTotalBudget", typeof(decimal), "CachedBudgetedAmountCompleted", typeof(decimal))
            {
            }
        }

        public class JobRow : TypedRow
        {
            internal JobRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JobDataSetTableAdapters
{
    public class JobTableAdapter : TableAdapterBase<JobDataSet.JobDataTable>
    {
        /// <summary>
        /// Start date, end date, ParentPtr and customer id are nullable. The nineteen arguments map
        /// one-to-one onto the table's nineteen columns, RecordID included.
        /// </summary>
        public int Insert(int recordID, decimal openIncome, decimal openCosts, decimal openExpenses, double percentCompleted, DateTime? startDate,
            DateTime? endDate, int? parentPtr, int? customerId, bool isTaxable, bool isHeader, string code, bool isActive, string description1,
            string description2, string description3, string description4, decimal cachedTotalBudget, decimal cachedBudgetedAmountCompleted) =>
            InsertRow(recordID, openIncome, openCosts, openExpenses, percentCompleted, startDate, endDate, parentPtr, customerId, isTaxable,
                isHeader, code, isActive, description1, description2, description3, description4, cachedTotalBudget, cachedBudgetedAmountCompleted);
    }
}
