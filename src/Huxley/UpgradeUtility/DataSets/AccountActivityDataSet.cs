/*
 * Declares a typed table and adapter for AccountActivity. Unlike the other tables here, it passes
 * null where they name a key column and declares no columns, and its adapter adds no insert
 * method.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountActivityDataSet : DataSet
    {
        public class AccountActivityDataTable : TypedTable<AccountActivityRow>
        {
            public AccountActivityDataTable()
                : base("AccountActivity", null)
            {
            }
        }

        public class AccountActivityRow : TypedRow
        {
            internal AccountActivityRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountActivityDataSetTableAdapters
{
    public class AccountActivityTableAdapter : TableAdapterBase<AccountActivityDataSet.AccountActivityDataTable>
    {
    }
}
