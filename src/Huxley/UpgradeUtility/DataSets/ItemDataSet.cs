/*
 * Declares the item table and an adapter that inserts items with a caller-given RecordID. Each
 * item has a number, name, description, two flags and four optional account ids. Rows can be
 * looked up by RecordID through FindByRecordID, and each account id has a matching IsNull check.
 * ItemTableAdapter supplies no column list and relies on the base's parameterless constructor. Its
 * Insert passes the record id as the first value.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemDataSet : DataSet
    {
        public class ItemDataTable : TypedTable<ItemRow>
        {
            public ItemDataTable()
                : base("Item", "RecordID", "RecordID", typeof(int), "ItemNumber", typeof(string), "Name", typeof(string),
                    "Description", typeof(string), "IsInactive", typeof(bool), "UseHighPrecisionPricing", typeof(bool),
                    "ExpenseAccountId", typeof(int), "IncomeAccountId", typeof(int), "AssetAccountId", typeof(int),
                    "CostOfSalesAccountId", typeof(int))
            {
            }

            /// <summary>
            /// Delegates to FindTypedRow with the value for the RecordID key named in the base
            /// call.
            /// </summary>
            public ItemRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class ItemRow : TypedRow
        {
            internal ItemRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int IncomeAccountId => Get<int>(nameof(IncomeAccountId));
            public int CostOfSalesAccountId => Get<int>(nameof(CostOfSalesAccountId));
            public int ExpenseAccountId => Get<int>(nameof(ExpenseAccountId));
            public int AssetAccountId => Get<int>(nameof(AssetAccountId));

            /// <summary>
            /// Insert allows each account id to be null, so each of the four columns read above has
            /// its own null check.
            /// </summary>
            public bool IsIncomeAccountIdNull() => IsNull(nameof(IncomeAccountId));
            public bool IsCostOfSalesAccountIdNull() => IsNull(nameof(CostOfSalesAccountId));
            public bool IsExpenseAccountIdNull() => IsNull(nameof(ExpenseAccountId));
            public bool IsAssetAccountIdNull() => IsNull(nameof(AssetAccountId));
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemDataSetTableAdapters
{
    public class ItemTableAdapter : TableAdapterBase<ItemDataSet.ItemDataTable>
    {
        /// <summary>
        /// recordID is the first value passed, so the caller chooses each item's id. The four
        /// account ids may be null, while the two flags are required.
        /// </summary>
        public int Insert(int recordID, string itemNumber, string name, string description, bool isInactive, bool useHighPrecisionPricing,
            int? expenseAccountId, int? incomeAccountId, int? assetAccountId, int? costOfSalesAccountId) =>
            InsertRow(recordID, itemNumber, name, description, isInactive, useHighPrecisionPricing, expenseAccountId, incomeAccountId, assetAccountId,
                costOfSalesAccountId);
    }
}
