/*
 * Maps SupplierBuyingDetails, one row per supplier keyed by SupplierId. Each row holds invoice
 * layout and delivery choices, default job and reason, credit limits, ids for terms, account,
 * comment, shipping method and tax codes, and buying rates. The table exposes column objects for
 * its key and the TaxablePaymentsReporting flag, and the adapter inserts a full row with the
 * caller's SupplierId.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SupplierBuyingDetailsDataSet : DataSet
    {
        public class SupplierBuyingDetailsDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// SupplierId is both the key and the first column; there is no RecordID, so a row is
            /// identified by its supplier.
            /// </summary>
            public SupplierBuyingDetailsDataTable()
                : base("SupplierBuyingDetails", "SupplierId", "SupplierId", typeof(int), "InvoiceLayoutType", typeof(short), "InvoiceDeliveryType", typeof(short),
                    "Notes", typeof(string), "BillingRate", typeof(decimal), "DefaultInvoiceReason", typeof(string), "DefaultJob", typeof(string),
                    "DefaultJobVariation", typeof(string), "DoNotUseFlags", typeof(bool), "CreditLimit", typeof(decimal), "CreditLimitForeign", typeof(decimal),
                    "TermsId", typeof(int), "ExpenseAccountId", typeof(int), "CommentId", typeof(int), "ShippingMethodId", typeof(int), "TaxCodeId", typeof(int),
                    "FreightTaxCodeId", typeof(int), "VolumeDiscount", typeof(double), "CostPerHour", typeof(decimal), "AlphaNotes", typeof(string),
                    "IsRcti", typeof(bool), "TaxablePaymentsReporting", typeof(bool))
            {
            }

            /// <summary>
            /// Returns the DataColumn object looked up by name in Columns, not a value from any
            /// row; the next property does the same for TaxablePaymentsReporting.
            /// </summary>
            public DataColumn SupplierIdColumn => Columns["SupplierId"];

            public DataColumn TaxablePaymentsReportingColumn => Columns["TaxablePaymentsReporting"];
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SupplierBuyingDetailsDataSetTableAdapters
{
    public class SupplierBuyingDetailsTableAdapter : TableAdapterBase<SupplierBuyingDetailsDataSet.SupplierBuyingDetailsDataTable>
    {
        /// <summary>
        /// The twenty-two arguments follow the table's column order. expenseAccountId, commentId,
        /// shippingMethodId and costPerHour may be null, while termsId, taxCodeId and
        /// freightTaxCodeId must be given.
        /// </summary>
        public int Insert(int supplierId, short invoiceLayoutType, short invoiceDeliveryType, string notes, decimal billingRate, string defaultInvoiceReason,
            string defaultJob, string defaultJobVariation, bool doNotUseFlags, decimal creditLimit, decimal creditLimitForeign, int termsId,
            int? expenseAccountId, int? commentId, int? shippingMethodId, int taxCodeId, int freightTaxCodeId, double volumeDiscount, decimal? costPerHour,
            string alphaNotes, bool isRcti, bool taxablePaymentsReporting) =>
            InsertRow(supplierId, invoiceLayoutType, invoiceDeliveryType, notes, billingRate, defaultInvoiceReason, defaultJob, defaultJobVariation,
                doNotUseFlags, creditLimit, creditLimitForeign, termsId, expenseAccountId, commentId, shippingMethodId, taxCodeId, freightTaxCodeId,
                volumeDiscount, costPerHour, alphaNotes, isRcti, taxablePaymentsReporting);
    }
}
