/*
 * Maps the TimesheetEntry table and inserts timesheet entries under a RecordID that the caller
 * supplies.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TimeSheetEntryDataSet : DataSet
    {
        public class TimesheetEntryDataTable : TypedTable<TimesheetEntryRow>
        {
            public TimesheetEntryDataTable()
                : base("TimesheetEntry", "RecordID", "RecordID", typeof(int), "Hours", typeof(decimal), "Date", typeof(DateTime),
                    "HoursPaid", typeof(decimal), "ExternalReference", typeof(string), "Notes", typeof(string), "EmployeeCardId", typeof(int),
                    "PayrollCategoryId", typeof(int), "CustomerCardId", typeof(int), "JobId", typeof(int))
            {
            }
        }

        public class TimesheetEntryRow : TypedRow
        {
            internal TimesheetEntryRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeSheetEntryDataSetTableAdapters
{
    /// <summary>
    /// With no constructor, the base uses every column of the typed table as the insert list.
    /// Insert's ten values, RecordID first, must therefore follow the column order declared on the
    /// table.
    /// </summary>
    public class TimesheetEntryTableAdapter : TableAdapterBase<TimeSheetEntryDataSet.TimesheetEntryDataTable>
    {
        /// <summary>
        /// A null customerCardId, jobId, externalReference or notes is sent as DBNull, so that
        /// column is stored as NULL.
        /// </summary>
        public int Insert(int recordID, decimal hours, DateTime date, decimal hoursPaid, string externalReference, string notes, int employeeCardId,
            int payrollCategoryId, int? customerCardId, int? jobId) =>
            InsertRow(recordID, hours, date, hoursPaid, externalReference, notes, employeeCardId, payrollCategoryId, customerCardId, jobId);
    }
}
