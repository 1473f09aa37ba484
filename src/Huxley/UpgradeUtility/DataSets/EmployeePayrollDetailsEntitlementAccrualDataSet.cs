/*
 * Defines the EmployeePayrollDetailsEntitlementAccrual table as plain DataRow rows, and an adapter
 * that inserts one carry-over figure for each payroll details id, payroll category and year.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePayrollDetailsEntitlementAccrualDataSet : DataSet
    {
        public class EmployeePayrollDetailsEntitlementAccrualDataTable : TypedTable<DataRow>
        {
            public EmployeePayrollDetailsEntitlementAccrualDataTable()
                : base("EmployeePayrollDetailsEntitlementAccrual", "RecordID", "RecordID", typeof(int), "EmployeePayrollDetailsId", typeof(int),
                    "PayrollCategoryId", typeof(int), "CarryOver", typeof(decimal), "Year", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsEntitlementAccrualDataSetTableAdapters
{
    public class EmployeePayrollDetailsEntitlementAccrualTableAdapter
        : TableAdapterBase<EmployeePayrollDetailsEntitlementAccrualDataSet.EmployeePayrollDetailsEntitlementAccrualDataTable>
    {
        /// <summary>
        /// Names four columns, leaving out RecordID, in the order Insert passes them: the details
        /// id, the category id, CarryOver and Year.
        /// </summary>
        public EmployeePayrollDetailsEntitlementAccrualTableAdapter() : base("EmployeePayrollDetailsId,PayrollCategoryId,CarryOver,Year")
        {
        }

        /// <summary>
        /// CarryOver is a decimal, and the other three values are required ints.
        /// </summary>
        public int Insert(int employeePayrollDetailsId, int payrollCategoryId, decimal carryOver, int year) =>
            InsertRow(employeePayrollDetailsId, payrollCategoryId, carryOver, year);
    }
}
