using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleOrderAutoInsertDataSet : DataSet
    {
        public class SaleOrderDataTable : TypedTable<SaleOrderRow>
        {
            public SaleOrderDataTable()
                : base("SaleOrder", "RecordID", SaleAndPurchaseColumns.Event)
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
