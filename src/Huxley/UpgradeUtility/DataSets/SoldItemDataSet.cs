/*
 * Maps the SoldItem table, which holds an item's selling unit, price, ratio, pricing method and
 * tax codes, and inserts rows without a RecordID. The adapter's column list names the eight
 * non-key columns in the same order that Insert passes them.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SoldItemDataSet : DataSet
    {
        public class SoldItemDataTable : TypedTable<SoldItemRow>
        {
            public SoldItemDataTable()
                : base("SoldItem", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "UnitPrice", typeof(decimal), "TaxCodeId", typeof(int),
                    "Unit", typeof(string), "Ratio", typeof(double), "UnitPricingMethod", typeof(int), "CustomerTaxCodeId", typeof(int),
                    "SellIncludesTax", typeof(bool))
            {
            }
        }

        public class SoldItemRow : TypedRow
        {
            internal SoldItemRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SoldItemDataSetTableAdapters
{
    public class SoldItemTableAdapter : TableAdapterBase<SoldItemDataSet.SoldItemDataTable>
    {
        /// <summary>
        /// The list holds the same eight names, in the same order, as Insert's arguments; RecordID
        /// is absent from both.
        /// </summary>
        public SoldItemTableAdapter()
            : base("ItemId,UnitPrice,TaxCodeId,Unit,Ratio,UnitPricingMethod,CustomerTaxCodeId,SellIncludesTax")
        {
        }

        /// <summary>
        /// unitPrice, taxCodeId and customerTaxCodeId may be null, while itemId, ratio,
        /// unitPricingMethod and sellIncludesTax must be given.
        /// </summary>
        public int Insert(int itemId, decimal? unitPrice, int? taxCodeId, string unit, double ratio, int unitPricingMethod, int? customerTaxCodeId,
            bool sellIncludesTax) =>
            InsertRow(itemId, unitPrice, taxCodeId, unit, ratio, unitPricingMethod, customerTaxCodeId, sellIncludesTax);
    }
}
