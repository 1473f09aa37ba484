/*
 * Holds yearly activity for each item: a Year, an amount Balance, a quantity QtyBalance, then
 * thirteen period amounts and thirteen period quantities. The table lists RecordID plus these
 * thirty columns. The adapter names the same thirty in the same order and leaves RecordID out.
 * Insert takes one parameter per column and passes them straight to InsertRow, so one
 * item-and-year row is written in a single call.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemActivityDataSet : DataSet
    {
        public class ItemActivityDataTable : TypedTable<ItemActivityRow>
        {
            /// <summary>
            /// Every period column is decimal, including the Qty columns and QtyBalance. So
            /// quantities in this table are decimal, not double.
            /// </summary>
            public ItemActivityDataTable()
                : base("ItemActivity", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "Year", typeof(int), "Balance", typeof(decimal),
                    "QtyBalance", typeof(decimal), "Period1", typeof(decimal), "Period2", typeof(decimal), "Period3", typeof(decimal),
                    "Period4", typeof(decimal), "Period5", typeof(decimal), "Period6", typeof(decimal), "Period7", typeof(decimal),
                    "Period8", typeof(decimal), "Period9", typeof(decimal), "Period10", typeof(decimal), "Period11", typeof(decimal),
                    "Period12", typeof(decimal), "Period13", typeof(decimal), "Period1Qty", typeof(decimal), "Period2Qty", typeof(decimal),
                    "Period3Qty", typeof(decimal), "Period4Qty", typeof(decimal), "Period5Qty", typeof(decimal), "Period6Qty", typeof(decimal),
                    "Period7Qty", typeof(decimal), "Period8Qty", typeof(decimal), "Period9Qty", typeof(decimal), "Period10Qty", typeof(decimal),
                    "Period11Qty", typeof(decimal), "Period12Qty", typeof(decimal), "Period13Qty", typeof(decimal))
            {
            }
        }

        public class ItemActivityRow : TypedRow
        {
            internal ItemActivityRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemActivityDataSetTableAdapters
{
    public class ItemActivityTableAdapter : TableAdapterBase<ItemActivityDataSet.ItemActivityDataTable>
    {
        /// <summary>
        /// The list runs through the amounts Period1 to Period13 before the quantities Period1Qty
        /// to Period13Qty. Insert's parameters follow exactly that order.
        /// </summary>
        public ItemActivityTableAdapter()
            : base("ItemId,Year,Balance,QtyBalance,Period1,Period2,Period3,Period4,Period5,Period6,Period7,Period8,Period9,Period10,Period11," +
                "Period12,Period13,Period1Qty,Period2Qty,Period3Qty,Period4Qty,Period5Qty,Period6Qty,Period7Qty,Period8Qty,Period9Qty,Period10Qty," +
                "Period11Qty,Period12Qty,Period13Qty")
        {
        }

        /// <summary>
        /// None of the thirty arguments is nullable. Besides item, year and the two balances, each
        /// call must give all twenty-six period values: thirteen amounts, then thirteen quantities.
        /// </summary>
        public int Insert(int itemId, int year, decimal balance, decimal qtyBalance, decimal period1, decimal period2, decimal period3,
            decimal period4, decimal period5, decimal period6, decimal period7, decimal period8, decimal period9, decimal period10, decimal period11,
            decimal period12, decimal period13, decimal period1Qty, decimal period2Qty, decimal period3Qty, decimal period4Qty, decimal period5Qty,
            decimal period6Qty, decimal period7Qty, decimal period8Qty, decimal period9Qty, decimal period10Qty, decimal period11Qty,
            decimal period12Qty, decimal period13Qty) =>
            InsertRow(itemId, year, balance, qtyBalance, period1, period2, period3, period4, period5, period6, period7, period8, period9, period10,
                period11, period12, period13, period1Qty, period2Qty, period3Qty, period4Qty, period5Qty, period6Qty, period7Qty, period8Qty,
                period9Qty, period10Qty, period11Qty, period12Qty, period13Qty);
    }
}
