/*
 * Describes the PurchaseQuoteLineTemplate table and an adapter that inserts its rows without a
 * RecordID. The table lists RecordID and sixteen other columns. The adapter's base constructor
 * receives those sixteen names, and Insert passes sixteen values to InsertRow in that same order.
 * The row class adds no accessors of its own.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseQuoteLineTemplateDataSet : DataSet
    {
        public class PurchaseQuoteLineTemplateDataTable : TypedTable<PurchaseQuoteLineTemplateRow>
        {
            /// <summary>
            /// The sixteen pairs after RecordID appear in the same order as the adapter's insert
            /// column list and Insert's parameters.
            /// </summary>
            public PurchaseQuoteLineTemplateDataTable()
                : base("PurchaseQuoteLineTemplate", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "AccountId", typeof(int),
                    "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "JobId", typeof(int), "Description", typeof(string),
                    "TaxCodeId", typeof(int), "ParentPurchaseQuoteTemplateId", typeof(int), "UnitCount", typeof(decimal),
                    "UnitAmount", typeof(decimal), "UnitAmountForeign", typeof(decimal), "PercentDiscount", typeof(decimal), "ItemId", typeof(int),
                    "ActivityId", typeof(int), "Date", typeof(DateTime), "LineNumber", typeof(int))
            {
            }
        }

        public class PurchaseQuoteLineTemplateRow : TypedRow
        {
            internal PurchaseQuoteLineTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteLineTemplateDataSetTableAdapters
{
    public class PurchaseQuoteLineTemplateTableAdapter : TableAdapterBase<PurchaseQuoteLineTemplateDataSet.PurchaseQuoteLineTemplateDataTable>
    {
        /// <summary>
        /// The list is split over two literals joined by +. The comma after "UnitAmount," ends the
        /// first literal, and without it the two names would fuse into one.
        /// </summary>
        public PurchaseQuoteLineTemplateTableAdapter()
            : base("Type,AccountId,Amount,AmountForeign,JobId,Description,TaxCodeId,ParentPurchaseQuoteTemplateId,UnitCount,UnitAmount," +
                "UnitAmountForeign,PercentDiscount,ItemId,ActivityId,Date,LineNumber")
        {
        }

        /// <summary>
        /// Only type, the parent template id and the line number must carry values. Every other
        /// column can take null through its nullable parameter, and description may be null as a
        /// string.
        /// </summary>
        public int Insert(int type, int? accountId, decimal? amount, decimal? amountForeign, int? jobId, string description, int? taxCodeId,
            int parentPurchaseQuoteTemplateId, decimal? unitCount, decimal? unitAmount, decimal? unitAmountForeign, decimal? percentDiscount,
            int? itemId, int? activityId, DateTime? date, int lineNumber) =>
            InsertRow(type, accountId, amount, amountForeign, jobId, description, taxCodeId, parentPurchaseQuoteTemplateId, unitCount, unitAmount,
                unitAmountForeign, percentDiscount, itemId, activityId, date, lineNumber);
    }
}
