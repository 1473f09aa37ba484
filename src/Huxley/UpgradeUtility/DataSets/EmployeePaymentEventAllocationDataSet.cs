/*
 * Defines the EmployeePaymentEventAllocation table and an adapter that inserts one row from six
 * values. The table marks RecordID with Identity. The adapter builds its insert column list from
 * the table type with AutoInsertColumns.Of instead of a written string. Insert takes no RecordID
 * and passes the other six columns in the order they are declared.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePaymentEventAllocationDataSet : DataSet
    {
        public class EmployeePaymentEventAllocationDataTable : TypedTable<EmployeePaymentEventAllocationRow>
        {
            /// <summary>
            /// After the table name and RecordID come alternating names and types, seven columns in
            /// all; here AllocationType is an int, not a short as in EmployeePayAllocation.
            /// </summary>
            public EmployeePaymentEventAllocationDataTable()
                : base("EmployeePaymentEventAllocation", "RecordID", "RecordID", typeof(int), "EmployeePaymentEventId", typeof(int),
                    "AllocationType", typeof(int), "Amount", typeof(decimal), "BankingDetailsId", typeof(int), "AccountNumber", typeof(int),
                    "CalculatedAmount", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class EmployeePaymentEventAllocationRow : TypedRow
        {
            internal EmployeePaymentEventAllocationRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventAllocationDataSetTableAdapters
{
    public class EmployeePaymentEventAllocationTableAdapter
        : TableAdapterBase<EmployeePaymentEventAllocationDataSet.EmployeePaymentEventAllocationDataTable>
    {
        public EmployeePaymentEventAllocationTableAdapter()
            : base(AutoInsertColumns.Of<EmployeePaymentEventAllocationDataSet.EmployeePaymentEventAllocationDataTable>())
        {
        }

        public int Insert(int employeePaymentEventId, int allocationType, decimal amount, int bankingDetailsId, int accountNumber,
            decimal calculatedAmount) =>
            InsertRow(employeePaymentEventId, allocationType, amount, bankingDetailsId, accountNumber, calculatedAmount);
    }
}
