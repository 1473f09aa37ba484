/*
 * Describes the PurchasedItem table and an adapter that inserts item rows without a RecordID. The
 * adapter's eleven insert column names and Insert's eleven parameters follow the table's column
 * order after RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchasedItemDataSet : DataSet
    {
        public class PurchasedItemDataTable : TypedTable<PurchasedItemRow>
        {
            /// <summary>
            /// ReorderQuantity, UnitQuantity and Ratio are double columns while StandardCost and
            /// BuyPrice are decimal, and Insert keeps those types.
            /// </summary>
            public PurchasedItemDataTable()
                : base("PurchasedItem", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "TaxCodeId", typeof(int),
                    "SupplierId", typeof(int), "SupplierItemNumber", typeof(string), "Unit", typeof(string), "StandardCost", typeof(decimal),
                    "HasPurchaseOrderTracking", typeof(bool), "ReorderQuantity", typeof(double), "UnitQuantity", typeof(double),
                    "Ratio", typeof(double), "BuyPrice", typeof(decimal))
            {
            }
        }

        public class PurchasedItemRow : TypedRow
        {
            internal PurchasedItemRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchasedItemDataSetTableAdapters
{
    public class PurchasedItemTableAdapter : TableAdapterBase<PurchasedItemDataSet.PurchasedItemDataTable>
    {
        /// <summary>
        /// Two literals joined by +. The comma after Ratio keeps BuyPrice a separate name.
        /// </summary>
        public PurchasedItemTableAdapter()
            : base("ItemId,TaxCodeId,SupplierId,SupplierItemNumber,Unit,StandardCost,HasPurchaseOrderTracking,ReorderQuantity,UnitQuantity,Ratio," +
                "BuyPrice")
        {
        }

        /// <summary>
        /// ratio is a plain double while the two quantities are nullable. taxCodeId and supplierId
        /// may be null, but itemId, standardCost and buyPrice may not.
        /// </summary>
        public int Insert(int itemId, int? taxCodeId, int? supplierId, string supplierItemNumber, string unit, decimal standardCost,
            bool hasPurchaseOrderTracking, double? reorderQuantity, double? unitQuantity, double ratio, decimal buyPrice) =>
            InsertRow(itemId, taxCodeId, supplierId, supplierItemNumber, unit, standardCost, hasPurchaseOrderTracking, reorderQuantity, unitQuantity,
                ratio, buyPrice);
    }
}
