/*
 * Caches totals for each job: income, expenses, cost and three year-to-date gross figures, keyed
 * by JobId rather than RecordID. No identity is set, and the adapter has no constructor of its
 * own. Its Insert therefore passes the job id itself as the first of seven values.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JobCacheDataSet : DataSet
    {
        public class JobCacheDataTable : TypedTable<JobCacheRow>
        {
            public JobCacheDataTable()
                : base("JobCache", "JobId", "JobId", typeof(int), "Income", typeof(decimal), "Expenses", typeof(decimal), "Cost", typeof(decimal),
                    "YTDGrossIncome", typeof(decimal), "YTDGrossExpenses", typeof(decimal), "YTDGrossCosts", typeof(decimal))
            {
            }
        }

        public class JobCacheRow : TypedRow
        {
            internal JobCacheRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JobCacheDataSetTableAdapters
{
    public class JobCacheTableAdapter : TableAdapterBase<JobCacheDataSet.JobCacheDataTable>
    {
        /// <summary>
        /// All seven values are required: the int job id and six decimals.
        /// </summary>
        public int Insert(int jobId, decimal income, decimal expenses, decimal cost, decimal ytdGrossIncome, decimal ytdGrossExpenses,
            decimal ytdGrossCosts) =>
            InsertRow(jobId, income, expenses, cost, ytdGrossIncome, ytdGrossExpenses, ytdGrossCosts);
    }
}
