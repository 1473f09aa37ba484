/*
 * Maps the TimeSheetEntryTransactionLine table, which links a TimeSheetEntryTransactionId to a
 * TimesheetEntryId with the hours paid. It inserts such lines one at a time.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TimeSheetEntryTransactionLineDataSet : DataSet
    {
        public class TimeSheetEntryTransactionLineDataTable : TypedTable<TimeSheetEntryTransactionLineRow>
        {
            public TimeSheetEntryTransactionLineDataTable()
                : base("TimeSheetEntryTransactionLine", "RecordID", "RecordID", typeof(int), "TimeSheetEntryTransactionId", typeof(int),
                    "TimesheetEntryId", typeof(int), "HoursPaid", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class TimeSheetEntryTransactionLineRow : TypedRow
        {
            internal TimeSheetEntryTransactionLineRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeSheetEntryTransactionLineDataSetTableAdapters
{
    public class TimeSheetEntryTransactionLineTableAdapter
        : TableAdapterBase<TimeSheetEntryTransactionLineDataSet.TimeSheetEntryTransactionLineDataTable>
    {
        public TimeSheetEntryTransactionLineTableAdapter()
            : base(AutoInsertColumns.Of<TimeSheetEntryTransactionLineDataSet.TimeSheetEntryTransactionLineDataTable>())
        {
        }

        /// <summary>
        /// This calls InsertRow, not InsertIdentity, so the result is the number of rows the INSERT
        /// affected rather than the new RecordID.
        /// </summary>
        public int Insert(int timeSheetEntryTransactionId, int timesheetEntryId, decimal hoursPaid) =>
            InsertRow(timeSheetEntryTransactionId, timesheetEntryId, hoursPaid);
    }
}
