/*
 * Defines the EmployeePayrollCategoryRegister table, whose rows stay plain DataRow with no typed
 * row class, and an adapter whose Insert writes one row from four values.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePayrollCategoryRegisterDataSet : DataSet
    {
        public class EmployeePayrollCategoryRegisterDataTable : TypedTable<DataRow>
        {
            public EmployeePayrollCategoryRegisterDataTable()
                : base("EmployeePayrollCategoryRegister", "RecordID", "RecordID", typeof(int), "EmployeePayrollCategoryRegistersId", typeof(int),
                    "Activity", typeof(decimal), "Adjustment", typeof(decimal), "Month", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollCategoryRegisterDataSetTableAdapters
{
    public class EmployeePayrollCategoryRegisterTableAdapter : TableAdapterBase<EmployeePayrollCategoryRegisterDataSet.EmployeePayrollCategoryRegisterDataTable>
    {
        /// <summary>
        /// Skips RecordID and names the four columns in the order Insert passes them; Month is held
        /// as an int.
        /// </summary>
        public EmployeePayrollCategoryRegisterTableAdapter() : base("EmployeePayrollCategoryRegistersId,Activity,Adjustment,Month")
        {
        }

        public int Insert(int employeePayrollCategoryRegistersId, decimal activity, decimal adjustment, int month) =>
            InsertRow(employeePayrollCategoryRegistersId, activity, adjustment, month);
    }
}
