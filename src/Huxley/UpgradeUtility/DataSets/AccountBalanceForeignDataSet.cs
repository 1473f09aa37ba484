/*
 * Declares the AccountBalanceForeign table: RecordID as the key, then an account, balances and a
 * currency. The adapter names every column except RecordID and inserts a row whose values follow
 * that list.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountBalanceForeignDataSet : DataSet
    {
        public class AccountBalanceForeignDataTable : TypedTable<AccountBalanceForeignRow>
        {
            /// <summary>
            /// RecordID is the key column and the first column here, but it is left out of the
            /// adapter's column list.
            /// </summary>
            public AccountBalanceForeignDataTable()
                : base("AccountBalanceForeign", "RecordID", "RecordID", typeof(int), "AccountRecordID", typeof(int),
                    "ConversionOpeningBalanceForeign", typeof(decimal), "CurrentBalanceForeign", typeof(decimal), "CurrencyRecordID", typeof(int),
                    "CurrentBalance", typeof(decimal))
            {
            }
        }

        public class AccountBalanceForeignRow : TypedRow
        {
            internal AccountBalanceForeignRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBalanceForeignDataSetTableAdapters
{
    public class AccountBalanceForeignTableAdapter : TableAdapterBase<AccountBalanceForeignDataSet.AccountBalanceForeignDataTable>
    {
        /// <summary>
        /// The list names the five non-key columns in table order. Insert's arguments must stay in
        /// this order, or values land in the wrong columns.
        /// </summary>
        public AccountBalanceForeignTableAdapter()
            : base("AccountRecordID,ConversionOpeningBalanceForeign,CurrentBalanceForeign,CurrencyRecordID,CurrentBalance")
        {
        }

        /// <summary>
        /// currencyRecordID is a plain int here, so every foreign balance row carries a currency.
        /// </summary>
        public int Insert(int accountRecordID, decimal conversionOpeningBalanceForeign, decimal currentBalanceForeign, int currencyRecordID,
            decimal currentBalance) =>
            InsertRow(accountRecordID, conversionOpeningBalanceForeign, currentBalanceForeign, currencyRecordID, currentBalance);
    }
}
