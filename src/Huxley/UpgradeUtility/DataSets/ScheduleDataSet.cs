/*
 * Maps the Schedule table of seventeen columns and inserts schedules without a caller-supplied
 * RecordID. The table marks RecordID as identity, and the adapter builds its insert columns with
 * AutoInsertColumns.Of on the same table type instead of a written list. As a result, Insert takes
 * the sixteen other columns in their declared order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ScheduleDataSet : DataSet
    {
        public class ScheduleDataTable : TypedTable<ScheduleRow>
        {
            public ScheduleDataTable()
                : base("Schedule", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "Name", typeof(string), "NextDue", typeof(DateTime),
                    "Frequency", typeof(short), "LastDue", typeof(DateTime), "DueDate", typeof(DateTime), "EndDate", typeof(DateTime),
                    "Recurrence", typeof(int), "Occurrences", typeof(int), "RemainingOccurrences", typeof(int), "DateInterval", typeof(int),
                    "SubPeriod", typeof(int), "SubPeriodicNextDueDate", typeof(DateTime), "RepeatDate", typeof(DateTime),
                    "AdjustedNextDueDate", typeof(DateTime), "StartDate", typeof(DateTime))
            {
                // Marks RecordID as the identity column through the base; Insert on the adapter
                // accordingly has no recordID parameter.
                Identity("RecordID");
            }
        }

        public class ScheduleRow : TypedRow
        {
            internal ScheduleRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ScheduleDataSetTableAdapters
{
    public class ScheduleTableAdapter : TableAdapterBase<ScheduleDataSet.ScheduleDataTable>
    {
        public ScheduleTableAdapter()
            : base(AutoInsertColumns.Of<ScheduleDataSet.ScheduleDataTable>())
        {
        }

        /// <summary>
        /// The nullable parameters, such as frequency, lastDue and endDate, are the ones a schedule
        /// may leave empty; nextDue, dueDate, startDate and recurrence must always be given.
        /// </summary>
        public int Insert(int type, string name, DateTime nextDue, short? frequency, DateTime? lastDue, DateTime dueDate, DateTime? endDate,
            int recurrence, int? occurrences, int? remainingOccurrences, int? dateInterval, int? subPeriod, DateTime? subPeriodicNextDueDate,
            DateTime? repeatDate, DateTime? adjustedNextDueDate, DateTime startDate) =>
            InsertRow(type, name, nextDue, frequency, lastDue, dueDate, endDate, recurrence, occurrences, remainingOccurrences, dateInterval,
                subPeriod, subPeriodicNextDueDate, repeatDate, adjustedNextDueDate, startDate);
    }
}
