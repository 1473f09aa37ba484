/*
 * Describes the lines of an auto-build: each row holds an inventoried item id, a quantity and an
 * ItemAutoBuildId. The adapter inserts those three columns and leaves RecordID out.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemAutoBuildLineDataSet : DataSet
    {
        public class ItemAutoBuildLineDataTable : TypedTable<ItemAutoBuildLineRow>
        {
            public ItemAutoBuildLineDataTable()
                : base("ItemAutoBuildLine", "RecordID", "RecordID", typeof(int), "InventoriedItemId", typeof(int), "Quantity", typeof(double),
                    "ItemAutoBuildId", typeof(int))
            {
            }
        }

        public class ItemAutoBuildLineRow : TypedRow
        {
            internal ItemAutoBuildLineRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemAutoBuildLineDataSetTableAdapters
{
    public class ItemAutoBuildLineTableAdapter : TableAdapterBase<ItemAutoBuildLineDataSet.ItemAutoBuildLineDataTable>
    {
        public ItemAutoBuildLineTableAdapter()
            : base("InventoriedItemId,Quantity,ItemAutoBuildId")
        {
        }

        /// <summary>
        /// The arguments follow the column order given to the base constructor, with
        /// ItemAutoBuildId last after the item and quantity.
        /// </summary>
        public int Insert(int inventoriedItemId, double quantity, int itemAutoBuildId) =>
            InsertRow(inventoriedItemId, quantity, itemAutoBuildId);
    }
}
