/*
 * Defines the PurchaseQuote table from the shared event column list, so its row gets every event
 * property from SaleAndPurchaseEventRow. The adapter adds nothing to TableAdapterBase.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseQuoteDataSet : DataSet
    {
        public class PurchaseQuoteDataTable : TypedTable<PurchaseQuoteRow>
        {
            /// <summary>
            /// SaleAndPurchaseColumns.Event already begins with the RecordID name and type pair, so
            /// it is not repeated here.
            /// </summary>
            public PurchaseQuoteDataTable()
                : base("PurchaseQuote", "RecordID", SaleAndPurchaseColumns.Event)
            {
            }

            public PurchaseQuoteRow NewPurchaseQuoteRow() => NewTypedRow();
        }

        public class PurchaseQuoteRow : SaleAndPurchaseEventRow
        {
            internal PurchaseQuoteRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteDataSetTableAdapters
{
    public class PurchaseQuoteTableAdapter : TableAdapterBase<PurchaseQuoteDataSet.PurchaseQuoteDataTable>
    {
    }
}
