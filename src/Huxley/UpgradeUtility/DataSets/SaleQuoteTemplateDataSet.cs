/*
 * Describes the SaleQuoteTemplate table, lets callers find a row by RecordID and change its Amount
 * and AmountForeign, and inserts whole rows through an adapter. Unlike the line-template adapter,
 * this one passes no column list, and its Insert takes recordID first. The caller therefore
 * chooses the record number, and the eighteen arguments follow the table's column order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleQuoteTemplateDataSet : DataSet
    {
        public class SaleQuoteTemplateDataTable : TypedTable<SaleQuoteTemplateRow>
        {
            public SaleQuoteTemplateDataTable()
                : base("SaleQuoteTemplate", "RecordID", "RecordID", typeof(int), "Date", typeof(DateTime), "ReferenceNumber", typeof(string),
                    "BillToAddress", typeof(string), "CategoryId", typeof(int), "Amount", typeof(decimal), "AmountForeign", typeof(decimal),
                    "CardId", typeof(int), "ShipToAddress", typeof(string), "DeliveryIntention", typeof(int), "ForeignCurrencyId", typeof(int),
                    "SalesPersonId", typeof(int), "Memo", typeof(string), "ShippingMethodId", typeof(int), "ReferralSourceId", typeof(int),
                    "TermsId", typeof(int), "IsDiscountAfterTax", typeof(bool), "CardDetailFlag", typeof(bool))
            {
            }

            /// <summary>
            /// Looks the row up through FindTypedRow using the RecordID value; RecordID is the
            /// column named right after the table name in the constructor.
            /// </summary>
            public SaleQuoteTemplateRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class SaleQuoteTemplateRow : TypedRow
        {
            internal SaleQuoteTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Only the two amount columns have typed accessors here. Each property name must equal
            /// its column name, because nameof supplies the column.
            /// </summary>
            public decimal Amount { get => Get<decimal>(nameof(Amount)); set => Set(nameof(Amount), value); }
            public decimal AmountForeign { get => Get<decimal>(nameof(AmountForeign)); set => Set(nameof(AmountForeign), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteTemplateDataSetTableAdapters
{
    public class SaleQuoteTemplateTableAdapter : TableAdapterBase<SaleQuoteTemplateDataSet.SaleQuoteTemplateDataTable>
    {
        /// <summary>
        /// date, amount, amountForeign and both flags are value types, so every template row gets
        /// them; the int? ids and the strings may be null. The arguments reach InsertRow by
        /// position in the table's column order.
        /// </summary>
        public int Insert(int recordID, DateTime date, string referenceNumber, string billToAddress, int? categoryId, decimal amount,
            decimal amountForeign, int? cardId, string shipToAddress, int? deliveryIntention, int? foreignCurrencyId, int? salesPersonId, string memo,
            int? shippingMethodId, int? referralSourceId, int? termsId, bool isDiscountAfterTax, bool cardDetailFlag) =>
            InsertRow(recordID, date, referenceNumber, billToAddress, categoryId, amount, amountForeign, cardId, shipToAddress, deliveryIntention,
                foreignCurrencyId, salesPersonId, memo, shippingMethodId, referralSourceId, termsId, isDiscountAfterTax, cardDetailFlag);
    }
}
