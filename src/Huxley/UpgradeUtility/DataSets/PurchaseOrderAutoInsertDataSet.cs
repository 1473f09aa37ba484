/*
 * Declares an auto-numbered variant of the PurchaseOrder table. Its columns come from
 * SaleAndPurchaseColumns.Event, and its RecordID is marked with Identity. Rows are created through
 * NewPurchaseOrderRow as SaleAndPurchaseEventRow subclasses. The adapter's column list comes from
 * AutoInsertColumns.Of for this table type.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderAutoInsertDataSet : DataSet
    {
        public class PurchaseOrderDataTable : TypedTable<PurchaseOrderRow>
        {
            public PurchaseOrderDataTable()
                : base("PurchaseOrder", "RecordID", SaleAndPurchaseColumns.Event)
            {
                // This Identity call is what sets this table apart from the one in
                // PurchaseOrderDataSet, which has the same name and column source.
                Identity("RecordID");
            }

            public PurchaseOrderRow NewPurchaseOrderRow() => NewTypedRow();
        }

        public class PurchaseOrderRow : SaleAndPurchaseEventRow
        {
            internal PurchaseOrderRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderAutoInsertDataSetTableAdapters
{
    public class PurchaseOrderTableAdapter : TableAdapterBase<PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable>
    {
        /// <summary>
        /// The column list is derived from the table type rather than written out, so it follows
        /// whatever SaleAndPurchaseColumns.Event declares.
        /// </summary>
        public PurchaseOrderTableAdapter()
            : base(AutoInsertColumns.Of<PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable>())
        {
        }
    }
}
