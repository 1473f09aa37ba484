/*
 * Describes the PurchaseOrderLineTemplate table, which has eighteen columns including RecordID.
 * The columns cover a line's type, account, amounts, job, description, tax code, parent template
 * id, unit values, discount, item, activity, date, location and line number. The adapter lists the
 * seventeen data columns without RecordID. Its Insert passes values to InsertRow in exactly that
 * order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PurchaseOrderLineTemplateDataSet : DataSet
    {
        public class PurchaseOrderLineTemplateDataTable : TypedTable<PurchaseOrderLineTemplateRow>
        {
            /// <summary>
            /// Amounts, unit values and the discount are decimal. Ids, Type and LineNumber are int,
            /// and Date is DateTime.
            /// </summary>
            public PurchaseOrderLineTemplateDataTable()
                : base("PurchaseOrderLineTemplate", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "AccountId", typeof(int),
                    "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "JobId", typeof(int), "Description", typeof(string),
                    "TaxCodeId", typeof(int), "ParentPurchaseOrderTemplateId", typeof(int), "UnitCount", typeof(decimal),
                    "UnitAmount", typeof(decimal), "UnitAmountForeign", typeof(decimal), "PercentDiscount", typeof(decimal), "ItemId", typeof(int),
                    "ActivityId", typeof(int), "Date", typeof(DateTime), "LocationId", typeof(int), "LineNumber", typeof(int))
            {
            }
        }

        public class PurchaseOrderLineTemplateRow : TypedRow
        {
            internal PurchaseOrderLineTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderLineTemplateDataSetTableAdapters
{
    public class PurchaseOrderLineTemplateTableAdapter : TableAdapterBase<PurchaseOrderLineTemplateDataSet.PurchaseOrderLineTemplateDataTable>
    {
        /// <summary>
        /// The column string is split across two literals joined with +. The first literal ends
        /// with a comma so that UnitAmount and UnitAmountForeign stay separate names.
        /// </summary>
        public PurchaseOrderLineTemplateTableAdapter()
            : base("Type,AccountId,Amount,AmountForeign,JobId,Description,TaxCodeId,ParentPurchaseOrderTemplateId,UnitCount,UnitAmount," +
                "UnitAmountForeign,PercentDiscount,ItemId,ActivityId,Date,LocationId,LineNumber")
        {
        }

        /// <summary>
        /// type, parentPurchaseOrderTemplateId and lineNumber are always given as ints. Every other
        /// value except description is nullable, so a template line can leave out its account,
        /// item, activity, date or location by passing null. The seventeen arguments follow the
        /// constructor's column order one for one.
        /// </summary>
        public int Insert(int type, int? accountId, decimal? amount, decimal? amountForeign, int? jobId, string description, int? taxCodeId,
            int parentPurchaseOrderTemplateId, decimal? unitCount, decimal? unitAmount, decimal? unitAmountForeign, decimal? percentDiscount,
            int? itemId, int? activityId, DateTime? date, int? locationId, int lineNumber) =>
            InsertRow(type, accountId, amount, amountForeign, jobId, description, taxCodeId, parentPurchaseOrderTemplateId, unitCount, unitAmount,
                unitAmountForeign, percentDiscount, itemId, activityId, date, locationId, lineNumber);
    }
}
