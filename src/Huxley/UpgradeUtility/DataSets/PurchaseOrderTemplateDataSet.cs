/*
 * Describes the PurchaseOrderTemplate table as a typed DataTable, with a row class and an adapter
 * that writes whole rows. The table is built from alternating column names and types. The row
 * gives typed get and set access to the two amount columns only. The adapter's Insert hands every
 * column, RecordID included, to InsertRow in the table's column order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderTemplateDataSet : DataSet
    {
        public class PurchaseOrderTemplateDataTable : TypedTable<PurchaseOrderTemplateRow>
        {
            /// <summary>
            /// After the table name come the RecordID column name and then seventeen name and type
            /// pairs. Insert passes its values in the same order as these pairs.
            /// </summary>
            public PurchaseOrderTemplateDataTable()
                : base("PurchaseOrderTemplate", "RecordID", "RecordID", typeof(int), "Date", typeof(DateTime), "ReferenceNumber", typeof(string),
                    "BillToAddress", typeof(string), "CategoryId", typeof(int), "Amount", typeof(decimal), "AmountForeign", typeof(decimal),
                    "CardId", typeof(int), "ShipToAddress", typeof(string), "VendorId", typeof(int), "ForeignCurrencyId", typeof(int),
                    "Memo", typeof(string), "ShippingMethodId", typeof(int), "TermsId", typeof(int), "DeliveryIntention", typeof(int),
                    "IsDiscountAfterTax", typeof(bool), "CardDetailFlag", typeof(bool))
            {
            }

            public PurchaseOrderTemplateRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class PurchaseOrderTemplateRow : TypedRow
        {
            internal PurchaseOrderTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each accessor reads and writes the column whose name matches the property, through
            /// Get and Set. Other columns have no typed accessor here.
            /// </summary>
            public decimal Amount { get => Get<decimal>(nameof(Amount)); set => Set(nameof(Amount), value); }
            public decimal AmountForeign { get => Get<decimal>(nameof(AmountForeign)); set => Set(nameof(AmountForeign), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderTemplateDataSetTableAdapters
{
    public class PurchaseOrderTemplateTableAdapter : TableAdapterBase<PurchaseOrderTemplateDataSet.PurchaseOrderTemplateDataTable>
    {
        /// <summary>
        /// The nullable parameters are the reference ids a caller may leave empty, while the date,
        /// the amounts and the two flags always carry a value. No column list reaches the base
        /// constructor, so the caller supplies RecordID itself.
        /// </summary>
        public int Insert(int recordID, DateTime date, string referenceNumber, string billToAddress, int? categoryId, decimal amount,
            decimal amountForeign, int? cardId, string shipToAddress, int? vendorId, int? foreignCurrencyId, string memo, int? shippingMethodId,
            int? termsId, int? deliveryIntention, bool isDiscountAfterTax, bool cardDetailFlag) =>
            InsertRow(recordID, date, referenceNumber, billToAddress, categoryId, amount, amountForeign, cardId, shipToAddress, vendorId,
                foreignCurrencyId, memo, shippingMethodId, termsId, deliveryIntention, isDiscountAfterTax, cardDetailFlag);
    }
}
