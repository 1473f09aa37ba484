/*
 * Defines a three-column CalendarDay table and an adapter that inserts one day at a time. The
 * adapter names its insert columns as a literal string and leaves RecordID out.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CalendarDayDataSet : DataSet
    {
        public class CalendarDayDataTable : TypedTable<CalendarDayRow>
        {
            public CalendarDayDataTable()
                : base("CalendarDay", "RecordID", "RecordID", typeof(int), "Date", typeof(DateTime), "IsBusinessDay", typeof(bool))
            {
            }
        }

        public class CalendarDayRow : TypedRow
        {
            internal CalendarDayRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CalendarDayDataSetTableAdapters
{
    public class CalendarDayTableAdapter : TableAdapterBase<CalendarDayDataSet.CalendarDayDataTable>
    {
        public CalendarDayTableAdapter()
            : base("Date,IsBusinessDay")
        {
        }

        /// <summary>
        /// The two values follow the order of the column string passed to the base constructor:
        /// Date, then IsBusinessDay.
        /// </summary>
        public int Insert(DateTime date, bool isBusinessDay) =>
            InsertRow(date, isBusinessDay);
    }
}
