/*
 * Defines the ExemptPayrollCategoryMap table, whose rows pair a payroll category id with an exempt
 * payroll category id and an exemption type, and an adapter that inserts one such row.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ExemptPayrollCategoryMapDataSet : DataSet
    {
        public class ExemptPayrollCategoryMapDataTable : TypedTable<DataRow>
        {
            public ExemptPayrollCategoryMapDataTable()
                : base("ExemptPayrollCategoryMap", "RecordID", "RecordID", typeof(int), "PayrollCategoryId", typeof(int), "ExemptPayrollCategoryId", typeof(int),
                    "ExemptionType", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ExemptPayrollCategoryMapDataSetTableAdapters
{
    public class ExemptPayrollCategoryMapTableAdapter : TableAdapterBase<ExemptPayrollCategoryMapDataSet.ExemptPayrollCategoryMapDataTable>
    {
        /// <summary>
        /// Names three columns in Insert's order; RecordID is neither listed nor passed.
        /// </summary>
        public ExemptPayrollCategoryMapTableAdapter() : base("PayrollCategoryId,ExemptPayrollCategoryId,ExemptionType")
        {
        }

        /// <summary>
        /// All three values are required ints.
        /// </summary>
        public int Insert(int payrollCategoryId, int exemptPayrollCategoryId, int exemptionType) =>
            InsertRow(payrollCategoryId, exemptPayrollCategoryId, exemptionType);
    }
}
