/*
 * Describes the SaleQuoteLineTemplate table with seventeen typed columns and an adapter that
 * inserts through an explicit column list. The list names sixteen columns, all of them except
 * RecordID. Insert passes exactly those sixteen values to InsertRow in the same order, so the
 * caller never supplies a RecordID.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleQuoteLineTemplateDataSet : DataSet
    {
        public class SaleQuoteLineTemplateDataTable : TypedTable<SaleQuoteLineTemplateRow>
        {
            /// <summary>
            /// After the table name and RecordID, the arguments alternate column name and CLR type.
            /// There is no LocationId column, so Date is followed directly by LineNumber, matching
            /// the adapter's list.
            /// </summary>
            public SaleQuoteLineTemplateDataTable()
                : base("SaleQuoteLineTemplate", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "AccountId", typeof(int),
                    "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "JobId", typeof(int), "Description", typeof(string),
                    "TaxCodeId", typeof(int), "ParentSaleQuoteTemplateId", typeof(int), "UnitCount", typeof(decimal), "UnitAmount", typeof(decimal),
                    "UnitAmountForeign", typeof(decimal), "PercentDiscount", typeof(decimal), "ItemId", typeof(int), "ActivityId", typeof(int),
                    "Date", typeof(DateTime), "LineNumber", typeof(int))
            {
            }
        }

        public class SaleQuoteLineTemplateRow : TypedRow
        {
            internal SaleQuoteLineTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteLineTemplateDataSetTableAdapters
{
    public class SaleQuoteLineTemplateTableAdapter : TableAdapterBase<SaleQuoteLineTemplateDataSet.SaleQuoteLineTemplateDataTable>
    {
        /// <summary>
        /// These comma-separated names must match Insert's parameters one for one and in order.
        /// Adding a column means changing the table, this string and Insert together.
        /// </summary>
        public SaleQuoteLineTemplateTableAdapter()
            : base("Type,AccountId,Amount,AmountForeign,JobId,Description,TaxCodeId,ParentSaleQuoteTemplateId,UnitCount,UnitAmount," +
                "UnitAmountForeign,PercentDiscount,ItemId,ActivityId,Date,LineNumber")
        {
        }

        /// <summary>
        /// type, parentSaleQuoteTemplateId and lineNumber are the only value parameters that cannot
        /// be null, so every inserted line needs all three; the others accept null.
        /// </summary>
        public int Insert(int type, int? accountId, decimal? amount, decimal? amountForeign, int? jobId, string description, int? taxCodeId,
            int parentSaleQuoteTemplateId, decimal? unitCount, decimal? unitAmount, decimal? unitAmountForeign, decimal? percentDiscount, int? itemId,
            int? activityId, DateTime? date, int lineNumber) =>
            InsertRow(type, accountId, amount, amountForeign, jobId, description, taxCodeId, parentSaleQuoteTemplateId, unitCount, unitAmount,
                unitAmountForeign, percentDiscount, itemId, activityId, date, lineNumber);
    }
}
