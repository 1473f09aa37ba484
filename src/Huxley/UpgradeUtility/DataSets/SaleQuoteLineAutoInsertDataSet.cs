/*
 * Builds the SaleQuoteLine table and its adapter from one column array, so the table's columns and
 * the adapter's insert list stay in step when the shared line columns change.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleQuoteLineAutoInsertDataSet : DataSet
    {
        /// <summary>
        /// Holds the shared line columns with the parent link named ParentSaleQuoteId. The table
        /// adds RecordID to this array through WithRecordID, while the adapter takes only the names
        /// from it, so the table and the adapter's insert list share every other column.
        /// </summary>
        internal static readonly object[] InsertColumns = SaleAndPurchaseColumns.Line("ParentSaleQuoteId");

        public class SaleQuoteLineDataTable : TypedTable<SaleQuoteLineRow>
        {
            public SaleQuoteLineDataTable()
                : base("SaleQuoteLine", "RecordID", SaleAndPurchaseColumns.WithRecordID(InsertColumns))
            {
                Identity("RecordID");
            }

            public SaleQuoteLineRow NewSaleQuoteLineRow() => NewTypedRow();
        }

        public class SaleQuoteLineRow : SaleAndPurchaseEventLineRow
        {
            internal SaleQuoteLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The property name must equal the parent column name passed to Line above, because
            /// nameof supplies the column that Get and Set look up.
            /// </summary>
            public int ParentSaleQuoteId { get => Get<int>(nameof(ParentSaleQuoteId)); set => Set(nameof(ParentSaleQuoteId), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteLineAutoInsertDataSetTableAdapters
{
    /// <summary>Leaves RecordID out of its inserts, so the database numbers the lines.</summary>
    public class SaleQuoteLineTableAdapter : TableAdapterBase<SaleQuoteLineAutoInsertDataSet.SaleQuoteLineDataTable>
    {
        public SaleQuoteLineTableAdapter()
            : base(SaleAndPurchaseColumns.Names(SaleQuoteLineAutoInsertDataSet.InsertColumns))
        {
        }
    }
}
