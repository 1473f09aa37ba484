/*
 * Maps the TimeSheetEntryTransaction table and inserts transactions one at a time, returning the
 * RecordID the database gave each one.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TimeSheetEntryTransactionDataSet : DataSet
    {
        public class TimeSheetEntryTransactionDataTable : TypedTable<TimeSheetEntryTransactionRow>
        {
            public TimeSheetEntryTransactionDataTable()
                : base("TimeSheetEntryTransaction", "RecordID", "RecordID", typeof(int), "Memo", typeof(string), "Date", typeof(DateTime))
            {
                Identity("RecordID");
            }
        }

        public class TimeSheetEntryTransactionRow : TypedRow
        {
            internal TimeSheetEntryTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeSheetEntryTransactionDataSetTableAdapters
{
    public class TimeSheetEntryTransactionTableAdapter : TableAdapterBase<TimeSheetEntryTransactionDataSet.TimeSheetEntryTransactionDataTable>
    {
        public TimeSheetEntryTransactionTableAdapter()
            : base(AutoInsertColumns.Of<TimeSheetEntryTransactionDataSet.TimeSheetEntryTransactionDataTable>())
        {
        }

        /// <summary>Inserts a timesheet entry transaction and returns its new RecordID.</summary>
        public int Insert(string memo, DateTime date) => InsertIdentity(memo, date);
    }
}
