/*
 * Declares a table of auto-build entries, each pairing an inventoried item id with a double
 * quantity under a RecordID. The adapter's Insert writes those two values.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemAutoBuildDataSet : DataSet
    {
        public class ItemAutoBuildDataTable : TypedTable<ItemAutoBuildRow>
        {
            public ItemAutoBuildDataTable()
                : base("ItemAutoBuild", "RecordID", "RecordID", typeof(int), "InventoriedItemId", typeof(int), "Quantity", typeof(double))
            {
            }
        }

        public class ItemAutoBuildRow : TypedRow
        {
            internal ItemAutoBuildRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemAutoBuildDataSetTableAdapters
{
    public class ItemAutoBuildTableAdapter : TableAdapterBase<ItemAutoBuildDataSet.ItemAutoBuildDataTable>
    {
        public ItemAutoBuildTableAdapter()
            : base("InventoriedItemId,Quantity")
        {
        }

        /// <summary>
        /// Both values are required. RecordID is not in the column list and is not passed.
        /// </summary>
        public int Insert(int inventoriedItemId, double quantity) =>
            InsertRow(inventoriedItemId, quantity);
    }
}
