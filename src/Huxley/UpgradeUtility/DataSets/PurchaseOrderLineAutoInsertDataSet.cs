/*
 * Declares an auto-numbered PurchaseOrderLine table whose columns come from one shared list,
 * InsertColumns. The table adds RecordID to that list and marks RecordID with Identity. The
 * adapter takes just the column names from the same list, so the table and the adapter cannot
 * drift apart. PurchaseOrderLineRow adds get/set properties for the parent order id and the
 * foreign currency id on top of the shared line row.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderLineAutoInsertDataSet : DataSet
    {
        /// <summary>
        /// Built once, from SaleAndPurchaseColumns.Line with ParentPurchaseOrderId,
        /// ForeignCurrencyId and typeof(int). Both the table constructor and the adapter
        /// constructor read this field, so changes here reach both.
        /// </summary>
        internal static readonly object[] InsertColumns = SaleAndPurchaseColumns.Line("ParentPurchaseOrderId", "ForeignCurrencyId", typeof(int));

        public class PurchaseOrderLineDataTable : TypedTable<PurchaseOrderLineRow>
        {
            /// <summary>
            /// WithRecordID wraps InsertColumns for the table, while the adapter reads
            /// InsertColumns through Names without that wrapper.
            /// </summary>
            public PurchaseOrderLineDataTable()
                : base("PurchaseOrderLine", "RecordID", SaleAndPurchaseColumns.WithRecordID(InsertColumns))
            {
                Identity("RecordID");
            }

            public PurchaseOrderLineRow NewPurchaseOrderLineRow() => NewTypedRow();
        }

        public class PurchaseOrderLineRow : SaleAndPurchaseEventLineRow
        {
            internal PurchaseOrderLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// nameof ties the column name to the property name, so renaming the property changes
            /// the column it reads and writes. That name must stay the one passed to
            /// SaleAndPurchaseColumns.Line.
            /// </summary>
            public int ParentPurchaseOrderId { get => Get<int>(nameof(ParentPurchaseOrderId)); set => Set(nameof(ParentPurchaseOrderId), value); }

            public int ForeignCurrencyId { get => Get<int>(nameof(ForeignCurrencyId)); set => Set(nameof(ForeignCurrencyId), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderLineAutoInsertDataSetTableAdapters
{
    /// <summary>Leaves RecordID out of its inserts, so the database numbers the lines.</summary>
    public class PurchaseOrderLineTableAdapter : TableAdapterBase<PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable>
    {
        /// <summary>
        /// Names extracts the column names from the same InsertColumns array that the table uses.
        /// </summary>
        public PurchaseOrderLineTableAdapter()
            : base(SaleAndPurchaseColumns.Names(PurchaseOrderLineAutoInsertDataSet.InsertColumns))
        {
        }
    }
}
