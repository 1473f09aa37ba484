/*
 * Declares the AccountBudget table, which holds one amount for an account, year and month, keyed
 * by RecordID. The adapter inserts new rows through InsertIdentity.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountBudgetDataSet : DataSet
    {
        public class AccountBudgetDataTable : TypedTable<AccountBudgetRow>
        {
            /// <summary>
            /// The account column here is AccountId, not the AccountRecordID used by the balance
            /// tables.
            /// </summary>
            public AccountBudgetDataTable()
                : base("AccountBudget", "RecordID", "RecordID", typeof(int), "AccountId", typeof(int), "Year", typeof(int), "Month", typeof(int),
                    "Amount", typeof(decimal), "CurrencyRecordID", typeof(int))
            {
            }
        }

        public class AccountBudgetRow : TypedRow
        {
            internal AccountBudgetRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBudgetDataSetTableAdapters
{
    public class AccountBudgetTableAdapter : TableAdapterBase<AccountBudgetDataSet.AccountBudgetDataTable>
    {
        /// <summary>
        /// RecordID is left out, and the five columns follow table order.
        /// </summary>
        public AccountBudgetTableAdapter()
            : base("AccountId,Year,Month,Amount,CurrencyRecordID")
        {
        }

        /// <summary>
        /// currencyRecordID may be null, and the arguments follow the column list by position.
        /// </summary>
        public int InsertNewRow(int accountId, int year, int month, decimal amount, int? currencyRecordID) =>
            InsertIdentity(accountId, year, month, amount, currencyRecordID);
    }
}
