/*
 * Defines the EmployeePayrollCategoryRegisters table as plain DataRow rows, and an adapter that
 * inserts one row holding a payroll details id, a category id, a category type and a year.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePayrollCategoryRegistersDataSet : DataSet
    {
        public class EmployeePayrollCategoryRegistersDataTable : TypedTable<DataRow>
        {
            public EmployeePayrollCategoryRegistersDataTable()
                : base("EmployeePayrollCategoryRegisters", "RecordID", "RecordID", typeof(int), "EmployeePayrollDetailsId", typeof(int),
                    "PayrollCategoryId", typeof(int), "PayrollCategoryType", typeof(int), "Year", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollCategoryRegistersDataSetTableAdapters
{
    public class EmployeePayrollCategoryRegistersTableAdapter : TableAdapterBase<EmployeePayrollCategoryRegistersDataSet.EmployeePayrollCategoryRegistersDataTable>
    {
        /// <summary>
        /// Lists every column except RecordID, in the same order as Insert's arguments, so the
        /// string and the parameter list have to change together.
        /// </summary>
        public EmployeePayrollCategoryRegistersTableAdapter() : base("EmployeePayrollDetailsId,PayrollCategoryId,PayrollCategoryType,Year")
        {
        }

        /// <summary>
        /// All four values are required ints, and none of them can be null.
        /// </summary>
        public int Insert(int employeePayrollDetailsId, int payrollCategoryId, int payrollCategoryType, int year) =>
            InsertRow(employeePayrollDetailsId, payrollCategoryId, payrollCategoryType, year);
    }
}
