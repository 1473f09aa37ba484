/*
 * Describes the table that maps reportable payment summary fields to payroll categories, and an
 * adapter that inserts mappings without a RecordID. Each row links one field id to one payroll
 * category id, plus a PayrollCategoryType value.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ReportablePaymentSummaryFieldPayrollCategoryMapDataSet : DataSet
    {
        /// <summary>
        /// Rows are plain DataRow objects with no typed row class, so columns are reached through
        /// the DataRow indexer.
        /// </summary>
        public class ReportablePaymentSummaryFieldPayrollCategoryMapDataTable : TypedTable<DataRow>
        {
            public ReportablePaymentSummaryFieldPayrollCategoryMapDataTable()
                : base("ReportablePaymentSummaryFieldPayrollCategoryMap", "RecordID", "RecordID", typeof(int), "ReportablePaymentSummaryFieldId", typeof(int),
                    "PayrollCategoryId", typeof(int), "PayrollCategoryType", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ReportablePaymentSummaryFieldPayrollCategoryMapDataSetTableAdapters
{
    public class ReportablePaymentSummaryFieldPayrollCategoryMapTableAdapter
        : TableAdapterBase<ReportablePaymentSummaryFieldPayrollCategoryMapDataSet.ReportablePaymentSummaryFieldPayrollCategoryMapDataTable>
    {
        public ReportablePaymentSummaryFieldPayrollCategoryMapTableAdapter() : base("ReportablePaymentSummaryFieldId,PayrollCategoryId,PayrollCategoryType")
        {
        }

        /// <summary>
        /// Arguments go to InsertRow in the order of the base constructor's list: field id, then
        /// category id, then category type.
        /// </summary>
        public int Insert(int reportablePaymentSummaryFieldId, int payrollCategoryId, int payrollCategoryType) =>
            InsertRow(reportablePaymentSummaryFieldId, payrollCategoryId, payrollCategoryType);
    }
}
