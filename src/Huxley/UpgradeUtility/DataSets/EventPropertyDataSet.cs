/*
 * Defines the EventProperty table, whose rows carry six Value columns of different types, and an
 * adapter that inserts such rows. RecordID is flagged with Identity, and the adapter takes its
 * insert columns from the table type through AutoInsertColumns.Of.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EventPropertyDataSet : DataSet
    {
        public class EventPropertyDataTable : TypedTable<EventPropertyRow>
        {
            /// <summary>
            /// There are ten columns: RecordID, Type, BusinessEventId and Name, then ValueString,
            /// ValueInt, ValueDecimal, ValueBool, ValueDateTime and ValueBinary; Insert's value
            /// parameters follow this same order.
            /// </summary>
            public EventPropertyDataTable()
                : base("EventProperty", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "BusinessEventId", typeof(int),
                    "Name", typeof(string), "ValueString", typeof(string), "ValueInt", typeof(int), "ValueDecimal", typeof(decimal),
                    "ValueBool", typeof(bool), "ValueDateTime", typeof(DateTime), "ValueBinary", typeof(byte[]))
            {
                Identity("RecordID");
            }
        }

        public class EventPropertyRow : TypedRow
        {
            internal EventPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EventPropertyDataSetTableAdapters
{
    /// <summary>
    /// Insert's value parameters all default to null, so a call such as Insert(t, id, name, intVal:
    /// 5) passes 5 for ValueInt and null for the other five.
    /// </summary>
    public class EventPropertyTableAdapter : TableAdapterBase<EventPropertyDataSet.EventPropertyDataTable>
    {
        public EventPropertyTableAdapter()
            : base(AutoInsertColumns.Of<EventPropertyDataSet.EventPropertyDataTable>())
        {
        }

        /// <summary>Inserts a property of a business event; only the value of the property's type is given.</summary>
        public int Insert(int type, int businessEventId, string name, string stringVal = null, int? intVal = null, decimal? decimalVal = null,
            bool? booleanVal = null, DateTime? dateTimeVal = null, byte[] binaryVal = null) =>
            InsertRow(type, businessEventId, name, stringVal, intVal, decimalVal, booleanVal, dateTimeVal, binaryVal);
    }
}
