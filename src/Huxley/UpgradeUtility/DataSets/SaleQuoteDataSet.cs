using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleQuoteDataSet : DataSet
    {
        public class SaleQuoteDataTable : TypedTable<SaleQuoteRow>
        {
            public SaleQuoteDataTable()
                : base("SaleQuote", "RecordID", SaleAndPurchaseColumns.Event)
            {
            }

            public SaleQuoteRow NewSaleQuoteRow() => NewTypedRow();
        }

        public class SaleQuoteRow : SaleAndPurchaseEventRow
        {
            internal SaleQuoteRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteDataSetTableAdapters
{
    public class SaleQuoteTableAdapter : TableAdapterBase<SaleQuoteDataSet.SaleQuoteDataTable>
    {
    }
}
