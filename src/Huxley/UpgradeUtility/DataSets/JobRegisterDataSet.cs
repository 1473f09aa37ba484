/*
 * Records monthly job figures for each account: income, cost and expense for a year and month,
 * plus a second set of the same three under 13Period names. RecordID is an identity column, and
 * the adapter takes its insert columns from AutoInsertColumns.Of for this table.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JobRegisterDataSet : DataSet
    {
        public class JobRegisterDataTable : TypedTable<JobRegisterRow>
        {
            public JobRegisterDataTable()
                : base("JobRegister", "RecordID", "RecordID", typeof(int), "JobId", typeof(int), "AccountId", typeof(int), "Year", typeof(int),
                    "Month", typeof(int), "Income", typeof(decimal), "Cost", typeof(decimal), "Expense", typeof(decimal),
                    "Income13Period", typeof(decimal), "Cost13Period", typeof(decimal), "Expense13Period", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class JobRegisterRow : TypedRow
        {
            internal JobRegisterRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JobRegisterDataSetTableAdapters
{
    public class JobRegisterTableAdapter : TableAdapterBase<JobRegisterDataSet.JobRegisterDataTable>
    {
        public JobRegisterTableAdapter()
            : base(AutoInsertColumns.Of<JobRegisterDataSet.JobRegisterDataTable>())
        {
        }

        /// <summary>
        /// Insert takes ten required values in the table's column order after RecordID: the two
        /// ids, year, month, the three regular figures, then the three 13Period figures.
        /// </summary>
        public int Insert(int jobId, int accountId, int year, int month, decimal income, decimal cost, decimal expense, decimal income13Period,
            decimal cost13Period, decimal expense13Period) =>
            InsertRow(jobId, accountId, year, month, income, cost, expense, income13Period, cost13Period, expense13Period);
    }
}
