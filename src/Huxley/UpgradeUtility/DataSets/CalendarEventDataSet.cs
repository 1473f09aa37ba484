/*
 * Defines the in-memory shape of CalendarEvent records and an adapter whose Insert adds one
 * record. Each record has a RecordID key plus Date, Description and IsRecurring. The adapter's
 * column list leaves out RecordID, and Insert takes no record ID to match it.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CalendarEventDataSet : DataSet
    {
        public class CalendarEventDataTable : TypedTable<CalendarEventRow>
        {
            public CalendarEventDataTable()
                : base("CalendarEvent", "RecordID", "RecordID", typeof(int), "Date", typeof(DateTime), "Description", typeof(string),
                    "IsRecurring", typeof(bool))
            {
            }
        }

        public class CalendarEventRow : TypedRow
        {
            internal CalendarEventRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CalendarEventDataSetTableAdapters
{
    public class CalendarEventTableAdapter : TableAdapterBase<CalendarEventDataSet.CalendarEventDataTable>
    {
        public CalendarEventTableAdapter()
            : base("Date,Description,IsRecurring")
        {
        }

        /// <summary>
        /// date and isRecurring are value types, so every inserted event carries both. description
        /// is a string and can be passed as null.
        /// </summary>
        public int Insert(DateTime date, string description, bool isRecurring) =>
            InsertRow(date, description, isRecurring);
    }
}
