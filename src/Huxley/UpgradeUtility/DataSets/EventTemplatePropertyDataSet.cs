/*
 * Defines the EventTemplateProperty table and its adapter, laid out like EventProperty but linked
 * through EventTemplateId instead of BusinessEventId. RecordID is flagged with Identity, and the
 * insert columns come from AutoInsertColumns.Of.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EventTemplatePropertyDataSet : DataSet
    {
        public class EventTemplatePropertyDataTable : TypedTable<EventTemplatePropertyRow>
        {
            /// <summary>
            /// The Value columns run String, Int, Decimal, Bool, DateTime and Binary, which matches
            /// Insert's parameter order.
            /// </summary>
            public EventTemplatePropertyDataTable()
                : base("EventTemplateProperty", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "EventTemplateId", typeof(int),
                    "Name", typeof(string), "ValueString", typeof(string), "ValueInt", typeof(int), "ValueDecimal", typeof(decimal),
                    "ValueBool", typeof(bool), "ValueDateTime", typeof(DateTime), "ValueBinary", typeof(byte[]))
            {
                Identity("RecordID");
            }
        }

        public class EventTemplatePropertyRow : TypedRow
        {
            internal EventTemplatePropertyRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EventTemplatePropertyDataSetTableAdapters
{
    public class EventTemplatePropertyTableAdapter : TableAdapterBase<EventTemplatePropertyDataSet.EventTemplatePropertyDataTable>
    {
        public EventTemplatePropertyTableAdapter()
            : base(AutoInsertColumns.Of<EventTemplatePropertyDataSet.EventTemplatePropertyDataTable>())
        {
        }

        /// <summary>
        /// Unlike EventProperty's Insert, none of these parameters has a default, so each call
        /// passes all nine values and must give null explicitly for any Value column it leaves
        /// empty.
        /// </summary>
        public int Insert(int type, int eventTemplateId, string name, string valueString, int? valueInt, decimal? valueDecimal, bool? valueBool,
            DateTime? valueDateTime, byte[] valueBinary) =>
            InsertRow(type, eventTemplateId, name, valueString, valueInt, valueDecimal, valueBool, valueDateTime, valueBinary);
    }
}
