/*
 * Declares a second SaleOrder table built only from the shared event columns, with no AccountId
 * and no Identity call. Its adapter passes no column list to its base and adds no members of its
 * own.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleOrderDataSet : DataSet
    {
        public class SaleOrderDataTable : TypedTable<SaleOrderRow>
        {
            public SaleOrderDataTable()
                : base("SaleOrder", "RecordID", SaleAndPurchaseColumns.Event)
            {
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

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderDataSetTableAdapters
{
    public class SaleOrderTableAdapter : TableAdapterBase<SaleOrderDataSet.SaleOrderDataTable>
    {
    }
}
