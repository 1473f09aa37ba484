/*
 * Declares a balance table keyed by job and account, with opening and current balances and
 * RecordID marked as identity, plus an adapter that inserts rows. The adapter's column list comes
 * from AutoInsertColumns.Of for the table type instead of being written out.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JobBalanceDataSet : DataSet
    {
        public class JobBalanceDataTable : TypedTable<JobBalanceRow>
        {
            public JobBalanceDataTable()
                : base("JobBalance", "RecordID", "RecordID", typeof(int), "JobId", typeof(int), "AccountId", typeof(int),
                    "OpeningBalance", typeof(decimal), "CurrentBalance", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class JobBalanceRow : TypedRow
        {
            internal JobBalanceRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JobBalanceDataSetTableAdapters
{
    public class JobBalanceTableAdapter : TableAdapterBase<JobBalanceDataSet.JobBalanceDataTable>
    {
        public JobBalanceTableAdapter()
            : base(AutoInsertColumns.Of<JobBalanceDataSet.JobBalanceDataTable>())
        {
        }

        /// <summary>
        /// The four arguments follow the table's column order after RecordID and go through
        /// InsertRow.
        /// </summary>
        public int Insert(int jobId, int accountId, decimal openingBalance, decimal currentBalance) => InsertRow(jobId, accountId, openingBalance,
            currentBalance);
    }
}
