/*
 * Defines the BusinessEventTemplate table in the form whose inserts leave RecordID out. The table
 * marks RecordID with Identity, and the adapter takes its insert columns from
 * AutoInsertColumns.Of. BusinessEventTemplateDataSet declares the same 29 columns without
 * Identity, and its Insert takes recordID explicitly. Pick this variant when the caller has no id
 * to supply.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BusinessEventTemplateAutoInsertDataSet : DataSet
    {
        public class BusinessEventTemplateDataTable : TypedTable<BusinessEventTemplateRow>
        {
            public BusinessEventTemplateDataTable()
                : base("BusinessEventTemplate", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "Date", typeof(DateTime),
                    "Payee", typeof(string), "Description", typeof(string), "CategoryId", typeof(int), "AccountId", typeof(int),
                    "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "CardId", typeof(int), "Reference", typeof(string),
                    "IsPaid", typeof(bool), "PaidStatus", typeof(int), "CurrencyId", typeof(int), "InvoiceId", typeof(int),
                    "ShouldExport", typeof(bool), "Notes", typeof(string), "ActualToFollowPeriod", typeof(int), "FileName", typeof(string),
                    "LinkedEventId", typeof(int), "LinkedTemplateId", typeof(int), "FileNo", typeof(string), "ExportedTransactionID", typeof(string),
                    "FollowingID", typeof(string), "IsTaxInclusive", typeof(bool), "TermsId", typeof(int), "TaxCollected", typeof(bool),
                    "PaymentDetailId", typeof(int), "LaunchStatus", typeof(bool))
            {
                // The row class below adds no accessors, so this table offers no typed reads.
                Identity("RecordID");
            }
        }

        public class BusinessEventTemplateRow : TypedRow
        {
            internal BusinessEventTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventTemplateAutoInsertDataSetTableAdapters
{
    public class BusinessEventTemplateTableAdapter : TableAdapterBase<BusinessEventTemplateAutoInsertDataSet.BusinessEventTemplateDataTable>
    {
        /// <summary>
        /// AutoInsertColumns.Of reads the insert column list from this table type.
        /// </summary>
        public BusinessEventTemplateTableAdapter()
            : base(AutoInsertColumns.Of<BusinessEventTemplateAutoInsertDataSet.BusinessEventTemplateDataTable>())
        {
        }

        /// <summary>
        /// Forwards 28 values, one per column after RecordID, in declared order. type, date,
        /// shouldExport, isTaxInclusive and launchStatus cannot be null, while the nullable and
        /// string parameters may be.
        /// </summary>
        public int Insert(int type, DateTime date, string payee, string description, int? categoryId, int? accountId, decimal? amount,
            decimal? amountForeign, int? cardId, string reference, bool? isPaid, int? paidStatus, int? currencyId, int? invoiceId, bool shouldExport,
            string notes, int? actualToFollowPeriod, string fileName, int? linkedEventId, int? linkedTemplateId, string fileNo,
            string exportedTransactionID, string followingID, bool isTaxInclusive, int? termsId, bool? taxCollected, int? paymentDetailId,
            bool launchStatus) =>
            InsertRow(type, date, payee, description, categoryId, accountId, amount, amountForeign, cardId, reference, isPaid, paidStatus,
                currencyId, invoiceId, shouldExport, notes, actualToFollowPeriod, fileName, linkedEventId, linkedTemplateId, fileNo,
                exportedTransactionID, followingID, isTaxInclusive, termsId, taxCollected, paymentDetailId, launchStatus);
    }
}
