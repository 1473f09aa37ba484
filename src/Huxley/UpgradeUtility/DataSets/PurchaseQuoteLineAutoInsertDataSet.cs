/*
 * Defines a purchase quote line table and adapter from one shared list, InsertColumns, which is
 * built from the shared line columns with ParentPurchaseQuoteId as the parent key. The table puts
 * the RecordID pair in front of that list. The adapter turns the same list, which has no RecordID,
 * into its insert column names.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseQuoteLineAutoInsertDataSet : DataSet
    {
        internal static readonly object[] InsertColumns = SaleAndPurchaseColumns.Line("ParentPurchaseQuoteId");

        public class PurchaseQuoteLineDataTable : TypedTable<PurchaseQuoteLineRow>
        {
            public PurchaseQuoteLineDataTable()
                : base("PurchaseQuoteLine", "RecordID", SaleAndPurchaseColumns.WithRecordID(InsertColumns))
            {
                // Marked as identity to match the adapter, whose insert columns never include
                // RecordID.
                Identity("RecordID");
            }

            public PurchaseQuoteLineRow NewPurchaseQuoteLineRow() => NewTypedRow();
        }

        public class PurchaseQuoteLineRow : SaleAndPurchaseEventLineRow
        {
            internal PurchaseQuoteLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ParentPurchaseQuoteId { get => Get<int>(nameof(ParentPurchaseQuoteId)); set => Set(nameof(ParentPurchaseQuoteId), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteLineAutoInsertDataSetTableAdapters
{
    /// <summary>Leaves RecordID out of its inserts, so the database numbers the lines.</summary>
    public class PurchaseQuoteLineTableAdapter : TableAdapterBase<PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable>
    {
        /// <summary>
        /// Names keeps every even-index entry of InsertColumns, giving
        /// "ParentPurchaseQuoteId,Type,LineNumber,…,PercentDiscount" with no RecordID.
        /// </summary>
        public PurchaseQuoteLineTableAdapter()
            : base(SaleAndPurchaseColumns.Names(PurchaseQuoteLineAutoInsertDataSet.InsertColumns))
        {
        }
    }
}
