/*
 * Maps SoldItemPriceMatrixLine rows, each a price for one sold item at one price level and
 * quantity break, and inserts them without a RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SoldItemPriceMatrixLineDataSet : DataSet
    {
        public class SoldItemPriceMatrixLineDataTable : TypedTable<SoldItemPriceMatrixLineRow>
        {
            public SoldItemPriceMatrixLineDataTable()
                : base("SoldItemPriceMatrixLine", "RecordID", "RecordID", typeof(int), "SoldItemId", typeof(int), "PriceLevelId", typeof(int),
                    "QuantityBreak", typeof(double), "Price", typeof(decimal))
            {
            }
        }

        public class SoldItemPriceMatrixLineRow : TypedRow
        {
            internal SoldItemPriceMatrixLineRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SoldItemPriceMatrixLineDataSetTableAdapters
{
    public class SoldItemPriceMatrixLineTableAdapter : TableAdapterBase<SoldItemPriceMatrixLineDataSet.SoldItemPriceMatrixLineDataTable>
    {
        /// <summary>
        /// The four listed columns match Insert's four arguments in order, and RecordID is left
        /// out.
        /// </summary>
        public SoldItemPriceMatrixLineTableAdapter()
            : base("SoldItemId,PriceLevelId,QuantityBreak,Price")
        {
        }

        /// <summary>
        /// All four values are required; quantityBreak is a double and price a decimal, matching
        /// the column types declared in the table.
        /// </summary>
        public int Insert(int soldItemId, int priceLevelId, double quantityBreak, decimal price) =>
            InsertRow(soldItemId, priceLevelId, quantityBreak, price);
    }
}
