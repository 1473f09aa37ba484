/*
 * Declares the Action table and inserts rows into it without a caller-supplied RecordID.
 * ActionDataTable declares RecordID, marks it as identity, and adds eleven further columns.
 * ActionTableAdapter builds its insert column list from that table through AutoInsertColumns.Of,
 * so the list follows whatever the table declares. Insert hands its eleven values on by position
 * in that same order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActionDataSet : DataSet
    {
        public class ActionDataTable : TypedTable<ActionRow>
        {
            public ActionDataTable()
                : base("Action", "RecordID", "RecordID", typeof(int), "Type", typeof(short), "BusinessEventTemplateId", typeof(int),
                    "SaleOrderTemplateId", typeof(int), "SaleQuoteTemplateId", typeof(int), "PurchaseOrderTemplateId", typeof(int),
                    "PurchaseQuoteTemplateId", typeof(int), "UserId", typeof(int), "IsNotifyScreenRecalc", typeof(bool), "UniqueId", typeof(string),
                    "Reference", typeof(string), "DoSecurityCheck", typeof(bool))
            {
                // AutoInsertColumns.Of drops columns whose AutoIncrement flag is set. Whether
                // RecordID stays out of the adapter's column list therefore depends on what this
                // call marks on it.
                Identity("RecordID");
            }
        }

        public class ActionRow : TypedRow
        {
            internal ActionRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActionDataSetTableAdapters
{
    public class ActionTableAdapter : TableAdapterBase<ActionDataSet.ActionDataTable>
    {
        public ActionTableAdapter()
            : base(AutoInsertColumns.Of<ActionDataSet.ActionDataTable>())
        {
        }

        /// <summary>
        /// Arguments map to columns by position: type goes to Type, businessEventTemplateId to
        /// BusinessEventTemplateId, and so on through doSecurityCheck. Adding or moving a table
        /// column changes the generated list, so this signature must change with it.
        /// </summary>
        public int Insert(short type, int? businessEventTemplateId, int? saleOrderTemplateId, int? saleQuoteTemplateId, int? purchaseOrderTemplateId,
            int? purchaseQuoteTemplateId, int? userId, bool isNotifyScreenRecalc, string uniqueId, string reference, bool doSecurityCheck) =>
            InsertRow(type, businessEventTemplateId, saleOrderTemplateId, saleQuoteTemplateId, purchaseOrderTemplateId, purchaseQuoteTemplateId,
                userId, isNotifyScreenRecalc, uniqueId, reference, doSecurityCheck);
    }
}
