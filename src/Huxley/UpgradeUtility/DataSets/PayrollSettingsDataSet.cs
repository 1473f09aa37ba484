/*
 * Describes the PayrollSettings table, which holds the current payroll year, work-week hours, a
 * net-pay rounding option and default ids for a super fund and several payroll categories. It also
 * holds a payslip email message and name option, an active state payroll tax record, and a super
 * rate assistant state. The adapter writes fourteen columns without RecordID, in the order its
 * Insert passes them. PayrollSettingsRow reads the active state payroll tax id back as a nullable
 * int.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PayrollSettingsDataSet : DataSet
    {
        public class PayrollSettingsDataTable : TypedTable<PayrollSettingsRow>
        {
            /// <summary>
            /// CurrentYear and RoundNetPay are short, WorkWeekHours is decimal, and the default-id
            /// columns are int. Insert's parameter types follow these widths.
            /// </summary>
            public PayrollSettingsDataTable()
                : base("PayrollSettings", "RecordID", "RecordID", typeof(int), "CurrentYear", typeof(short), "WorkWeekHours", typeof(decimal),
                    "RoundNetPay", typeof(short), "DefaultSuperFundRecordID", typeof(int), "DefaultSalaryWagesPayrollCategoryId", typeof(int),
                    "DefaultHourlyWagesPayrollCategoryId", typeof(int), "DefaultGrossWagesPayrollCategoryId", typeof(int),
                    "DefaultGrossHoursPayrollCategoryId", typeof(int), "DefaultFederalWagesPayrollCategoryId", typeof(int),
                    "DefaultFederalHoursPayrollCategoryId", typeof(int), "PayslipEmailMessage", typeof(string), "PayslipNameOption", typeof(int),
                    "ActiveStatePayrollTaxRecordId", typeof(int), "SuperRateAssistantState", typeof(int))
            {
            }
        }

        public class PayrollSettingsRow : TypedRow
        {
            internal PayrollSettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// IsNull is checked first, so an empty cell returns null instead of reaching
            /// Get&lt;int&gt;. For example, a stored 7 returns 7, and a DBNull cell returns null.
            /// </summary>
            public int? ActiveStatePayrollTaxRecordId => IsNull("ActiveStatePayrollTaxRecordId") ? (int?)null : Get<int>("ActiveStatePayrollTaxRecordId");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PayrollSettingsDataSetTableAdapters
{
    public class PayrollSettingsTableAdapter : TableAdapterBase<PayrollSettingsDataSet.PayrollSettingsDataTable>
    {
        /// <summary>
        /// The string is built from four literals joined with +, and each piece ends with a comma
        /// except the last. Dropping a comma would merge two column names into one.
        /// </summary>
        public PayrollSettingsTableAdapter()
            : base("CurrentYear,WorkWeekHours,RoundNetPay,DefaultSuperFundRecordID,DefaultSalaryWagesPayrollCategoryId," +
                "DefaultHourlyWagesPayrollCategoryId,DefaultGrossWagesPayrollCategoryId,DefaultGrossHoursPayrollCategoryId," +
                "DefaultFederalWagesPayrollCategoryId,DefaultFederalHoursPayrollCategoryId,PayslipEmailMessage,PayslipNameOption," +
                "ActiveStatePayrollTaxRecordId,SuperRateAssistantState")
        {
        }

        /// <summary>
        /// Only defaultSuperFundRecordID and activeStatePayrollTaxRecordId accept null. Every
        /// default payroll category id must be given as a real int.
        /// </summary>
        public int Insert(short currentYear, decimal workWeekHours, short roundNetPay, int? defaultSuperFundRecordID, int defaultSalaryWagesPayrollCategoryId,
            int defaultHourlyWagesPayrollCategoryId, int defaultGrossWagesPayrollCategoryId, int defaultGrossHoursPayrollCategoryId,
            int defaultFederalWagesPayrollCategoryId, int defaultFederalHoursPayrollCategoryId, string payslipEmailMessage, int payslipNameOption,
            int? activeStatePayrollTaxRecordId, int superRateAssistantState) =>
            InsertRow(currentYear, workWeekHours, roundNetPay, defaultSuperFundRecordID, defaultSalaryWagesPayrollCategoryId,
                defaultHourlyWagesPayrollCategoryId, defaultGrossWagesPayrollCategoryId, defaultGrossHoursPayrollCategoryId,
                defaultFederalWagesPayrollCategoryId, defaultFederalHoursPayrollCategoryId, payslipEmailMessage, payslipNameOption,
                activeStatePayrollTaxRecordId, superRateAssistantState);
    }
}
