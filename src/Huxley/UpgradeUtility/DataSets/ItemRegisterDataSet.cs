/*
 * Keeps monthly item totals: for an item, year and month, the units and amounts purchased and
 * sold, plus cost of sales, all as decimals. The adapter inserts these eight columns and leaves
 * RecordID out.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemRegisterDataSet : DataSet
    {
        public class ItemRegisterDataTable : TypedTable<ItemRegisterRow>
        {
            public ItemRegisterDataTable()
                : base("ItemRegister", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "Year", typeof(int), "Month", typeof(int),
                    "PurchaseUnits", typeof(decimal), "PurchaseAmount", typeof(decimal), "SoldUnits", typeof(decimal), "SoldAmount", typeof(decimal),
                    "CostOfSales", typeof(decimal))
            {
            }
        }

        public class ItemRegisterRow : TypedRow
        {
            internal ItemRegisterRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemRegisterDataSetTableAdapters
{
    public class ItemRegisterTableAdapter : TableAdapterBase<ItemRegisterDataSet.ItemRegisterDataTable>
    {
        public ItemRegisterTableAdapter()
            : base("ItemId,Year,Month,PurchaseUnits,PurchaseAmount,SoldUnits,SoldAmount,CostOfSales")
        {
        }

        /// <summary>
        /// The purchase and sale units and amounts are nullable, while costOfSales must always be
        /// given. Year and month are plain ints with no range check here.
        /// </summary>
        public int Insert(int itemId, int year, int month, decimal? purchaseUnits, decimal? purchaseAmount, decimal? soldUnits, decimal? soldAmount,
            decimal costOfSales) =>
            InsertRow(itemId, year, month, purchaseUnits, purchaseAmount, soldUnits, soldAmount, costOfSales);
    }
}
