/*
 * Declares the AccountBalance table as four typed columns, with AccountRecordID named as the key.
 * The adapter inserts one row from a value for every column.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountBalanceDataSet : DataSet
    {
        public class AccountBalanceDataTable : TypedTable<AccountBalanceRow>
        {
            /// <summary>
            /// The arguments are the table name, the key column, and then pairs of column name and
            /// type.
            /// </summary>
            public AccountBalanceDataTable()
                : base("AccountBalance", "AccountRecordID", "AccountRecordID", typeof(int), "CurrentBalance", typeof(decimal),
                    "CurrentBalanceForeign", typeof(decimal), "CurrencyRecordID", typeof(int))
            {
            }
        }

        public class AccountBalanceRow : TypedRow
        {
            internal AccountBalanceRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBalanceDataSetTableAdapters
{
    public class AccountBalanceTableAdapter : TableAdapterBase<AccountBalanceDataSet.AccountBalanceDataTable>
    {
        /// <summary>
        /// No column list goes to the base, and the four values follow all four table columns in
        /// order. currencyRecordID may be null.
        /// </summary>
        public int Insert(int accountRecordID, decimal currentBalance, decimal currentBalanceForeign, int? currencyRecordID) =>
            InsertRow(accountRecordID, currentBalance, currentBalanceForeign, currencyRecordID);
    }
}
