/*
 * Describes the PayrollCategory table, a wide row of thirty columns. It holds a category's type,
 * name and system flag, followed by many optional settings for rates, amounts, limits, thresholds
 * and links to accounts or other categories. Rows are plain DataRow. The adapter has no
 * column-list constructor, and its Insert passes every column, RecordID included, in declaration
 * order.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PayrollCategoryDataSet : DataSet
    {
        public class PayrollCategoryDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// The declaration order here is the order Insert uses. Decimal columns hold rates,
            /// percentages and amounts. Int columns hold enum-like options and ids, including
            /// CalculationBasisPayrollCategoryId and LimitPayrollCategoryId, which name other
            /// category rows by id.
            /// </summary>
            public PayrollCategoryDataTable()
                : base("PayrollCategory", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "Name", typeof(string), "IsSystem", typeof(bool),
                    "LinkedAccountId", typeof(int), "PayRateMultiplier", typeof(decimal), "FixedHourlyRate", typeof(decimal), "WageOption", typeof(int),
                    "ReduceBaseHours", typeof(bool), "CalculationBasis", typeof(int), "Percentage", typeof(decimal), "Amount", typeof(decimal),
                    "AmountPeriod", typeof(int), "FixedAmount", typeof(decimal), "LimitBasis", typeof(int), "LimitPercentage", typeof(decimal),
                    "LimitAmount", typeof(decimal), "LimitAmountPeriod", typeof(int), "CalculationBasisPayrollCategoryId", typeof(int),
                    "CalculationBasisPayrollCategoryType", typeof(int), "LimitPayrollCategoryId", typeof(int), "LimitPayrollCategoryType", typeof(int),
                    "CollectGrossWages", typeof(bool), "ReduceThresholdByLeaveAllowances", typeof(bool), "Threshold", typeof(decimal),
                    "ExpenseAccountId", typeof(int), "ExclusionLimit", typeof(decimal), "SuperContributionType", typeof(int),
                    "AmountPropertyName", typeof(string), "WageType", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PayrollCategoryDataSetTableAdapters
{
    public class PayrollCategoryTableAdapter : TableAdapterBase<PayrollCategoryDataSet.PayrollCategoryDataTable>
    {
        /// <summary>
        /// Only recordID, type, name and isSystem are required values. The other twenty-six are
        /// nullable or strings, so a category can leave any setting that does not apply as null.
        /// The thirty arguments line up one-to-one with the thirty columns declared in the table,
        /// so adding a column means adding a parameter in the matching position.
        /// </summary>
        public int Insert(int recordID, int type, string name, bool isSystem, int? linkedAccountId, decimal? payRateMultiplier, decimal? fixedHourlyRate,
            int? wageOption, bool? reduceBaseHours, int? calculationBasis, decimal? percentage, decimal? amount, int? amountPeriod, decimal? fixedAmount,
            int? limitBasis, decimal? limitPercentage, decimal? limitAmount, int? limitAmountPeriod, int? calculationBasisPayrollCategoryId,
            int? calculationBasisPayrollCategoryType, int? limitPayrollCategoryId, int? limitPayrollCategoryType, bool? collectGrossWages,
            bool? reduceThresholdByLeaveAllowances, decimal? threshold, int? expenseAccountId, decimal? exclusionLimit, int? superContributionType,
            string amountPropertyName, int? wageType) =>
            InsertRow(recordID, type, name, isSystem, linkedAccountId, payRateMultiplier, fixedHourlyRate, wageOption, reduceBaseHours, calculationBasis,
                percentage, amount, amountPeriod, fixedAmount, limitBasis, limitPercentage, limitAmount, limitAmountPeriod, calculationBasisPayrollCategoryId,
                calculationBasisPayrollCategoryType, limitPayrollCategoryId, limitPayrollCategoryType, collectGrossWages, reduceThresholdByLeaveAllowances,
                threshold, expenseAccountId, exclusionLimit, superContributionType, amountPropertyName, wageType);
    }
}
