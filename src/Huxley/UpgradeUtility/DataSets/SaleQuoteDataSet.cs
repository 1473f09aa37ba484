/*
 * Gives the SaleQuote table the shared event columns plus PreviousStatus and sets the Status
 * column's default to 0. Its adapter adds nothing to its base.
 */
using System.Data;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleQuoteDataSet : DataSet
    {
        public class SaleQuoteDataTable : TypedTable<SaleQuoteRow>
        {
            /// <summary>
            /// The Status column must come from SaleAndPurchaseColumns.Event.
            /// DataColumnCollection's name indexer returns null for a missing name, and the
            /// DefaultValue assignment would then throw.
            /// </summary>
            public SaleQuoteDataTable()
                : base("SaleQuote", "RecordID", SaleAndPurchaseColumns.Event.Concat(new object[] { "PreviousStatus", typeof(int) }).ToArray())
            {
                // A new quote starts as a quote (status 0).
                Columns["Status"].DefaultValue = 0;
            }

            public SaleQuoteRow NewSaleQuoteRow() => NewTypedRow();
        }

        public class SaleQuoteRow : SaleAndPurchaseEventRow
        {
            internal SaleQuoteRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int PreviousStatus { get => Get<int>(nameof(PreviousStatus)); set => Set(nameof(PreviousStatus), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteDataSetTableAdapters
{
    public class SaleQuoteTableAdapter : TableAdapterBase<SaleQuoteDataSet.SaleQuoteDataTable>
    {
    }
}
