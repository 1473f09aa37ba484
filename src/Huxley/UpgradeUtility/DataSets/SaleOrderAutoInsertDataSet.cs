/*
 * Gives the SaleOrder table the shared event columns plus an AccountId column and marks RecordID
 * as an identity. Its adapter takes its column list from AutoInsertColumns for this table type.
 */
using System.Data;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleOrderAutoInsertDataSet : DataSet
    {
        public class SaleOrderDataTable : TypedTable<SaleOrderRow>
        {
            public SaleOrderDataTable()
                : base("SaleOrder", "RecordID", SaleAndPurchaseColumns.Event.Concat(new object[] { "AccountId", typeof(int) }).ToArray())
            {
                Identity("RecordID");
            }

            public SaleOrderRow NewSaleOrderRow() => NewTypedRow();
        }

        public class SaleOrderRow : SaleAndPurchaseEventRow
        {
            internal SaleOrderRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// nameof(AccountId) yields "AccountId", which must match the column name appended in
            /// the constructor, or Get and Set will not find the column.
            /// </summary>
            public int AccountId { get => Get<int>(nameof(AccountId)); set => Set(nameof(AccountId), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderAutoInsertDataSetTableAdapters
{
    public class SaleOrderTableAdapter : TableAdapterBase<SaleOrderAutoInsertDataSet.SaleOrderDataTable>
    {
        public SaleOrderTableAdapter()
            : base(AutoInsertColumns.Of<SaleOrderAutoInsertDataSet.SaleOrderDataTable>())
        {
        }
    }
}
