/*
 * Defines the CustomerSellingDetails table, keyed by CustomerId rather than RecordID, and an
 * adapter that inserts a full row of selling settings for one customer. The table is typed over
 * plain DataRow, so there is no row class. The Insert parameters follow the table's column order
 * exactly.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CustomerSellingDetailsDataSet : DataSet
    {
        /// <summary>
        /// Uses plain DataRow as its row type, so columns are read by name, with no typed
        /// properties.
        /// </summary>
        public class CustomerSellingDetailsDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// CustomerId takes the place that RecordID holds in the other tables. The
            /// UserDefinedInfo columns run 3, 4, 1 and end with 2, and Insert follows that same
            /// order rather than counting upward.
            /// </summary>
            public CustomerSellingDetailsDataTable()
                : base("CustomerSellingDetails", "CustomerId", "CustomerId", typeof(int), "InvoiceLayoutType", typeof(short), "InvoiceDeliveryType", typeof(short),
                    "Notes", typeof(string), "BillingRate", typeof(decimal), "UserDefinedInfo3", typeof(string), "UserDefinedInfo4", typeof(string),
                    "UserDefinedInfo1", typeof(string), "Charge", typeof(bool), "CreditLimit", typeof(decimal), "CreditLimitForeign", typeof(decimal),
                    "MaintainCreditLimit", typeof(bool), "VolumeDiscount", typeof(double), "TermsId", typeof(int), "PriceLevelId", typeof(int),
                    "IncomeAccountId", typeof(int), "SalespersonId", typeof(int), "CommentId", typeof(int), "ShippingMethodId", typeof(int),
                    "TaxCodeId", typeof(int), "FreightTaxCodeId", typeof(int), "UserDefinedInfo2", typeof(string))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomerSellingDetailsDataSetTableAdapters
{
    public class CustomerSellingDetailsTableAdapter : TableAdapterBase<CustomerSellingDetailsDataSet.CustomerSellingDetailsDataTable>
    {
        /// <summary>
        /// priceLevelId, incomeAccountId, salespersonId, commentId and shippingMethodId may be
        /// null, but termsId, taxCodeId and freightTaxCodeId must always be given. volumeDiscount
        /// is a double, while the billing rate and credit limits are decimal.
        /// </summary>
        public int Insert(int customerId, short invoiceLayoutType, short invoiceDeliveryType, string notes, decimal billingRate, string userDefinedInfo3,
            string userDefinedInfo4, string userDefinedInfo1, bool charge, decimal creditLimit, decimal creditLimitForeign, bool maintainCreditLimit,
            double volumeDiscount, int termsId, int? priceLevelId, int? incomeAccountId, int? salespersonId, int? commentId, int? shippingMethodId,
            int taxCodeId, int freightTaxCodeId, string userDefinedInfo2) =>
            InsertRow(customerId, invoiceLayoutType, invoiceDeliveryType, notes, billingRate, userDefinedInfo3, userDefinedInfo4, userDefinedInfo1, charge,
                creditLimit, creditLimitForeign, maintainCreditLimit, volumeDiscount, termsId, priceLevelId, incomeAccountId, salespersonId, commentId,
                shippingMethodId, taxCodeId, freightTaxCodeId, userDefinedInfo2);
    }
}
