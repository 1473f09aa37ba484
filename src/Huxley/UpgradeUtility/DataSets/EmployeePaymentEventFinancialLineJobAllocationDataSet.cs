/*
 * Defines the EmployeePaymentEventFinancialLineJobAllocation table and its adapter. As in the
 * other tables that call Identity on RecordID, the adapter gets its insert columns from the table
 * type through AutoInsertColumns.Of. Insert supplies only the four values other than RecordID.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePaymentEventFinancialLineJobAllocationDataSet : DataSet
    {
        public class EmployeePaymentEventFinancialLineJobAllocationDataTable : TypedTable<EmployeePaymentEventFinancialLineJobAllocationRow>
        {
            public EmployeePaymentEventFinancialLineJobAllocationDataTable()
                : base("EmployeePaymentEventFinancialLineJobAllocation", "RecordID", "RecordID", typeof(int),
                    "EmployeePaymentEventLineId", typeof(int), "JobId", typeof(int), "Amount", typeof(decimal), "IsReimbursed", typeof(bool))
            {
                // RecordID is flagged through Identity; Insert below takes no RecordID and passes
                // only the other four columns.
                Identity("RecordID");
            }
        }

        public class EmployeePaymentEventFinancialLineJobAllocationRow : TypedRow
        {
            internal EmployeePaymentEventFinancialLineJobAllocationRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventFinancialLineJobAllocationDataSetTableAdapters
{
    public class EmployeePaymentEventFinancialLineJobAllocationTableAdapter
        : TableAdapterBase<EmployeePaymentEventFinancialLineJobAllocationDataSet.EmployeePaymentEventFinancialLineJobAllocationDataTable>
    {
        public EmployeePaymentEventFinancialLineJobAllocationTableAdapter()
            : base(AutoInsertColumns.Of<EmployeePaymentEventFinancialLineJobAllocationDataSet.EmployeePaymentEventFinancialLineJobAllocationDataTable>())
        {
        }

        /// <summary>
        /// Arguments follow the table's column order: the line id, the job id, the amount, then the
        /// IsReimbursed flag, which is the only bool column.
        /// </summary>
        public int Insert(int employeePaymentEventLineId, int jobId, decimal amount, bool isReimbursed) =>
            InsertRow(employeePaymentEventLineId, jobId, amount, isReimbursed);
    }
}
