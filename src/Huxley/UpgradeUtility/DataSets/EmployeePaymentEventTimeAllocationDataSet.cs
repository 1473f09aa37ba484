/*
 * Defines the EmployeePaymentEventTimeAllocation table and an adapter that inserts one row per
 * call. RecordID is flagged with Identity and left out of the insert. The insert column list is
 * derived from the table type by AutoInsertColumns.Of.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePaymentEventTimeAllocationDataSet : DataSet
    {
        public class EmployeePaymentEventTimeAllocationDataTable : TypedTable<EmployeePaymentEventTimeAllocationRow>
        {
            public EmployeePaymentEventTimeAllocationDataTable()
                : base("EmployeePaymentEventTimeAllocation", "RecordID", "RecordID", typeof(int), "EmployeePaymentEventId", typeof(int),
                    "TimesheetEntryId", typeof(int), "ActivitySlipId", typeof(int), "HoursPaid", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class EmployeePaymentEventTimeAllocationRow : TypedRow
        {
            internal EmployeePaymentEventTimeAllocationRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventTimeAllocationDataSetTableAdapters
{
    public class EmployeePaymentEventTimeAllocationTableAdapter
        : TableAdapterBase<EmployeePaymentEventTimeAllocationDataSet.EmployeePaymentEventTimeAllocationDataTable>
    {
        public EmployeePaymentEventTimeAllocationTableAdapter()
            : base(AutoInsertColumns.Of<EmployeePaymentEventTimeAllocationDataSet.EmployeePaymentEventTimeAllocationDataTable>())
        {
        }

        /// <summary>
        /// TimesheetEntryId and ActivitySlipId are nullable, so a row can carry either reference,
        /// both or neither; HoursPaid must always be given.
        /// </summary>
        public int Insert(int employeePaymentEventId, int? timesheetEntryId, int? activitySlipId, decimal hoursPaid) =>
            InsertRow(employeePaymentEventId, timesheetEntryId, activitySlipId, hoursPaid);
    }
}
