/*
 * Builds the SaleOrderLine table and its adapter from one column array, so the table's columns and
 * the adapter's insert list stay in step when the shared line columns change.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleOrderLineAutoInsertDataSet : DataSet
    {
        /// <summary>
        /// Holds the shared line columns with the parent link named ParentSaleOrderId. The table
        /// adds RecordID to this array through WithRecordID, while the adapter takes only the names
        /// from it, so the table and the adapter's insert list share every other column.
        /// </summary>
        internal static readonly object[] InsertColumns = SaleAndPurchaseColumns.Line("ParentSaleOrderId");

        public class SaleOrderLineDataTable : TypedTable<SaleOrderLineRow>
        {
            public SaleOrderLineDataTable()
                : base("SaleOrderLine", "RecordID", SaleAndPurchaseColumns.WithRecordID(InsertColumns))
            {
                Identity("RecordID");
            }

            public SaleOrderLineRow NewSaleOrderLineRow() => NewTypedRow();
        }

        public class SaleOrderLineRow : SaleAndPurchaseEventLineRow
        {
            internal SaleOrderLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The property name must equal the parent column name passed to Line above, because
            /// nameof supplies the column that Get and Set look up.
            /// </summary>
            public int ParentSaleOrderId { get => Get<int>(nameof(ParentSaleOrderId)); set => Set(nameof(ParentSaleOrderId), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderLineAutoInsertDataSetTableAdapters
{
    /// <summary>Leaves RecordID out of its inserts, so the database numbers the lines.</summary>
    public class SaleOrderLineTableAdapter : TableAdapterBase<SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable>
    {
        public SaleOrderLineTableAdapter()
            : base(SaleAndPurchaseColumns.Names(SaleOrderLineAutoInsertDataSet.InsertColumns))
        {
        }
    }
}
