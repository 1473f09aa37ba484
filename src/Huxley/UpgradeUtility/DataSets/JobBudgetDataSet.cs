/*
 * Holds a budget amount for each job and account under an identity RecordID. The adapter's insert
 * columns come from AutoInsertColumns.Of for this table type.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JobBudgetDataSet : DataSet
    {
        public class JobBudgetDataTable : TypedTable<JobBudgetRow>
        {
            public JobBudgetDataTable()
                : base("JobBudget", "RecordID", "RecordID", typeof(int), "JobId", typeof(int), "AccountId", typeof(int), "Budget", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class JobBudgetRow : TypedRow
        {
            internal JobBudgetRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JobBudgetDataSetTableAdapters
{
    public class JobBudgetTableAdapter : TableAdapterBase<JobBudgetDataSet.JobBudgetDataTable>
    {
        public JobBudgetTableAdapter()
            : base(AutoInsertColumns.Of<JobBudgetDataSet.JobBudgetDataTable>())
        {
        }

        /// <summary>
        /// jobId, accountId and budget are passed in the order the table declares them after
        /// RecordID.
        /// </summary>
        public int Insert(int jobId, int accountId, decimal budget) => InsertRow(jobId, accountId, budget);
    }
}
