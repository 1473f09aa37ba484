/*
 * Defines a typed DataSet and an insert-only adapter for BusinessEventLineTemplate, whose RecordID
 * is marked with Identity. The table constructor lists 21 columns as name and type pairs. The row
 * class adds no accessors, so the dataset offers no typed reads of its columns.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BusinessEventLineTemplateDataSet : DataSet
    {
        public class BusinessEventLineTemplateDataTable : TypedTable<BusinessEventLineTemplateRow>
        {
            /// <summary>
            /// Unlike BusinessEventLine, this table has IsDebit rather than IsCredit and places
            /// Date after ActivityId. The adapter's Insert follows this order.
            /// </summary>
            public BusinessEventLineTemplateDataTable()
                : base("BusinessEventLineTemplate", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "AccountId", typeof(int),
                    "IsDebit", typeof(bool), "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "JobId", typeof(int),
                    "Description", typeof(string), "ParentBusinessEventTemplateId", typeof(int), "CardItemId", typeof(int),
                    "CurrencyId", typeof(int), "UnitCount", typeof(decimal), "UnitAmount", typeof(decimal), "UnitAmountForeign", typeof(decimal),
                    "PercentDiscount", typeof(decimal), "ItemId", typeof(int), "ActivityId", typeof(int), "Date", typeof(DateTime),
                    "TaxCodeId", typeof(int), "LocationId", typeof(int), "LineNumber", typeof(int))
            {
                Identity("RecordID");
            }
        }

        public class BusinessEventLineTemplateRow : TypedRow
        {
            internal BusinessEventLineTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineTemplateDataSetTableAdapters
{
    public class BusinessEventLineTemplateTableAdapter : TableAdapterBase<BusinessEventLineTemplateDataSet.BusinessEventLineTemplateDataTable>
    {
        public BusinessEventLineTemplateTableAdapter()
            : base(AutoInsertColumns.Of<BusinessEventLineTemplateDataSet.BusinessEventLineTemplateDataTable>())
        {
        }

        /// <summary>
        /// Forwards 20 values, one per column after RecordID, in declared order. type and
        /// lineNumber are the only parameters that cannot be passed as null.
        /// </summary>
        public int Insert(int type, int? accountId, bool? isDebit, decimal? amount, decimal? amountForeign, int? jobId, string description,
            int? parentBusinessEventTemplateId, int? cardItemId, int? currencyId, decimal? unitCount, decimal? unitAmount,
            decimal? unitAmountForeign, decimal? percentDiscount, int? itemId, int? activityId, DateTime? date, int? taxCodeId, int? locationId,
            int lineNumber) =>
            InsertRow(type, accountId, isDebit, amount, amountForeign, jobId, description, parentBusinessEventTemplateId, cardItemId, currencyId,
                unitCount, unitAmount, unitAmountForeign, percentDiscount, itemId, activityId, date, taxCodeId, locationId, lineNumber);
    }
}
