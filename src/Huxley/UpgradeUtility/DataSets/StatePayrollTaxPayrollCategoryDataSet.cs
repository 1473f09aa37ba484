/*
 * Maps the link table from a state payroll tax to a payroll category, which is identified by type
 * and id, and inserts links without a RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class StatePayrollTaxPayrollCategoryDataSet : DataSet
    {
        /// <summary>
        /// Rows are plain DataRow, so this table has no typed row class or typed accessors.
        /// </summary>
        public class StatePayrollTaxPayrollCategoryDataTable : TypedTable<DataRow>
        {
            public StatePayrollTaxPayrollCategoryDataTable()
                : base("StatePayrollTaxPayrollCategory", "RecordID", "RecordID", typeof(int), "StatePayrollTaxId", typeof(int), "PayrollCategoryType", typeof(int),
                    "PayrollCategoryId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.StatePayrollTaxPayrollCategoryDataSetTableAdapters
{
    public class StatePayrollTaxPayrollCategoryTableAdapter : TableAdapterBase<StatePayrollTaxPayrollCategoryDataSet.StatePayrollTaxPayrollCategoryDataTable>
    {
        /// <summary>
        /// The three listed columns match Insert's arguments in order; RecordID is not among them.
        /// </summary>
        public StatePayrollTaxPayrollCategoryTableAdapter() : base("StatePayrollTaxId,PayrollCategoryType,PayrollCategoryId")
        {
        }

        public int Insert(int statePayrollTaxId, int payrollCategoryType, int payrollCategoryId) =>
            InsertRow(statePayrollTaxId, payrollCategoryType, payrollCategoryId);
    }
}
