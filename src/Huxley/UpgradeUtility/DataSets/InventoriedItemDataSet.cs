/*
 * Defines an in-memory table for inventoried items and an adapter that writes new rows. The table
 * is built from name and type pairs, with RecordID as the first column, and its rows read RecordID
 * and ItemId by column name. The adapter is given every column except RecordID, and its Insert
 * passes its arguments to InsertRow in that same order.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class InventoriedItemDataSet : DataSet
    {
        public class InventoriedItemDataTable : TypedTable<InventoriedItemRow>
        {
            /// <summary>
            /// RecordID appears twice: as the second argument and as the first column pair. The two
            /// quantity columns are double, while the value and cost columns are decimal.
            /// </summary>
            public InventoriedItemDataTable()
                : base("InventoriedItem", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "ReorderQuantity", typeof(double),
                    "UnitQuantity", typeof(double), "DefaultBuyLocationId", typeof(int), "DefaultSellLocationId", typeof(int),
                    "CurrentValueOnHandForPurchases", typeof(decimal), "QuantityOnHandForPurchases", typeof(double),
                    "AverageUnitCost", typeof(decimal))
            {
            }
        }

        public class InventoriedItemRow : TypedRow
        {
            internal InventoriedItemRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// nameof ties each property to the column with the same name, so renaming a property
            /// also changes which column it reads.
            /// </summary>
            public int RecordID => Get<int>(nameof(RecordID));
            public int ItemId => Get<int>(nameof(ItemId));
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoriedItemDataSetTableAdapters
{
    public class InventoriedItemTableAdapter : TableAdapterBase<InventoriedItemDataSet.InventoriedItemDataTable>
    {
        public InventoriedItemTableAdapter()
            : base("ItemId,ReorderQuantity,UnitQuantity,DefaultBuyLocationId,DefaultSellLocationId,CurrentValueOnHandForPurchases," +
                "QuantityOnHandForPurchases,AverageUnitCost")
        {
        }

        /// <summary>
        /// Reorder quantity, unit quantity and both default location ids are nullable. The three
        /// purchase figures cannot be null.
        /// </summary>
        public int Insert(int itemId, double? reorderQuantity, double? unitQuantity, int? defaultBuyLocationId, int? defaultSellLocationId,
            decimal currentValueOnHandForPurchases, double quantityOnHandForPurchases, decimal averageUnitCost) =>
            InsertRow(itemId, reorderQuantity, unitQuantity, defaultBuyLocationId, defaultSellLocationId, currentValueOnHandForPurchases,
                quantityOnHandForPurchases, averageUnitCost);
    }
}
