/*
 * Describes the SaleOrderLineTemplate table with eighteen typed columns and an adapter that
 * inserts rows through an explicit column list. The list names seventeen columns, all of them
 * except RecordID. Insert passes exactly those seventeen values to InsertRow in the same order, so
 * the caller never supplies a RecordID.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleOrderLineTemplateDataSet : DataSet
    {
        public class SaleOrderLineTemplateDataTable : TypedTable<SaleOrderLineTemplateRow>
        {
            /// <summary>
            /// After the table name and RecordID, the arguments alternate column name and CLR type.
            /// LocationId sits between Date and LineNumber, the same place it holds in the
            /// adapter's list.
            /// </summary>
            public SaleOrderLineTemplateDataTable()
                : base("SaleOrderLineTemplate", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "AccountId", typeof(int),
                    "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "JobId", typeof(int), "Description", typeof(string),
                    "TaxCodeId", typeof(int), "ParentSaleOrderTemplateId", typeof(int), "UnitCount", typeof(decimal), "UnitAmount", typeof(decimal),
                    "UnitAmountForeign", typeof(decimal), "PercentDiscount", typeof(decimal), "ItemId", typeof(int), "ActivityId", typeof(int),
                    "Date", typeof(DateTime), "LocationId", typeof(int), "LineNumber", typeof(int))
            {
            }
        }

        public class SaleOrderLineTemplateRow : TypedRow
        {
            internal SaleOrderLineTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderLineTemplateDataSetTableAdapters
{
    public class SaleOrderLineTemplateTableAdapter : TableAdapterBase<SaleOrderLineTemplateDataSet.SaleOrderLineTemplateDataTable>
    {
        /// <summary>
        /// These comma-separated names must match Insert's parameters one for one and in order.
        /// Adding a column means changing the table, this string and Insert together.
        /// </summary>
        public SaleOrderLineTemplateTableAdapter()
            : base("Type,AccountId,Amount,AmountForeign,JobId,Description,TaxCodeId,ParentSaleOrderTemplateId,UnitCount,UnitAmount," +
                "UnitAmountForeign,PercentDiscount,ItemId,ActivityId,Date,LocationId,LineNumber")
        {
        }

        /// <summary>
        /// type, parentSaleOrderTemplateId and lineNumber are the only value parameters that cannot
        /// be null, so every inserted line needs all three; the others accept null.
        /// </summary>
        public int Insert(int type, int? accountId, decimal? amount, decimal? amountForeign, int? jobId, string description, int? taxCodeId,
            int parentSaleOrderTemplateId, decimal? unitCount, decimal? unitAmount, decimal? unitAmountForeign, decimal? percentDiscount, int? itemId,
            int? activityId, DateTime? date, int? locationId, int lineNumber) =>
            InsertRow(type, accountId, amount, amountForeign, jobId, description, taxCodeId, parentSaleOrderTemplateId, unitCount, unitAmount,
                unitAmountForeign, percentDiscount, itemId, activityId, date, locationId, lineNumber);
    }
}
