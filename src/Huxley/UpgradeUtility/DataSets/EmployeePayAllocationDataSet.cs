/*
 * Describes the EmployeePayAllocation table as a name followed by column name/type pairs, and
 * pairs it with an adapter whose Insert writes one row. The adapter's column list leaves out
 * RecordID, so callers supply every other column value in the order of that list.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePayAllocationDataSet : DataSet
    {
        public class EmployeePayAllocationDataTable : TypedTable<DataRow>
        {
            public EmployeePayAllocationDataTable()
                : base("EmployeePayAllocation", "RecordID", "RecordID", typeof(int), "EmployeeId", typeof(int), "AllocationType", typeof(short),
                    "Amount", typeof(decimal), "BankingDetailsId", typeof(int), "Sequence", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayAllocationDataSetTableAdapters
{
    public class EmployeePayAllocationTableAdapter : TableAdapterBase<EmployeePayAllocationDataSet.EmployeePayAllocationDataTable>
    {
        /// <summary>
        /// Names the same five columns, in the same order, as the values Insert hands to InsertRow.
        /// </summary>
        public EmployeePayAllocationTableAdapter() : base("EmployeeId,AllocationType,Amount,BankingDetailsId,Sequence")
        {
        }

        public int Insert(int employeeId, short allocationType, decimal amount, int bankingDetailsId, int sequence) =>
            InsertRow(employeeId, allocationType, amount, bankingDetailsId, sequence);
    }
}
