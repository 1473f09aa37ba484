/*
 * Defines the EmployeePayrollDetailsLine table and an adapter whose only method inserts a line
 * through InsertIdentity instead of InsertRow, making it the one adapter here that does so.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePayrollDetailsLineDataSet : DataSet
    {
        public class EmployeePayrollDetailsLineDataTable : TypedTable<DataRow>
        {
            public EmployeePayrollDetailsLineDataTable()
                : base("EmployeePayrollDetailsLine", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "EmployeePayrollDetailsId", typeof(int),
                    "PayrollCategoryId", typeof(int), "JobId", typeof(int), "Amount", typeof(decimal), "HourlyRate", typeof(decimal))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsLineDataSetTableAdapters
{
    public class EmployeePayrollDetailsLineTableAdapter : TableAdapterBase<EmployeePayrollDetailsLineDataSet.EmployeePayrollDetailsLineDataTable>
    {
        /// <summary>
        /// Type comes first, ahead of EmployeePayrollDetailsId, matching both the table's column
        /// order and InsertNewRow's arguments; JobId, Amount and HourlyRate are the nullable
        /// values.
        /// </summary>
        public EmployeePayrollDetailsLineTableAdapter() : base("Type,EmployeePayrollDetailsId,PayrollCategoryId,JobId,Amount,HourlyRate")
        {
        }

        /// <summary>Inserts a line and returns its new RecordID.</summary>
        public int InsertNewRow(int type, int employeePayrollDetailsId, int payrollCategoryId, int? jobId, decimal? amount, decimal? hourlyRate) =>
            InsertIdentity(type, employeePayrollDetailsId, payrollCategoryId, jobId, amount, hourlyRate);
    }
}
