/*
 * Defines the EmployeePayrollDetails table, 31 columns holding an employee's payroll setup, and an
 * adapter whose single Insert writes one row. The adapter's constructor spells out the 30 columns
 * other than RecordID as one comma-separated string. Insert forwards its 30 arguments to InsertRow
 * in that same order. The string, the parameter list and the table's column pairs therefore line
 * up position by position.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePayrollDetailsDataSet : DataSet
    {
        public class EmployeePayrollDetailsDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// Gender, the employment fields, WageType and PayFrequency are stored as plain ints,
            /// while money and hour figures such as AnnualSalary, HourlyRate and
            /// WeeklyPayPeriodHours are decimals.
            /// </summary>
            public EmployeePayrollDetailsDataTable()
                : base("EmployeePayrollDetails", "RecordID", "RecordID", typeof(int), "EmployeeId", typeof(int), "WagesExpenseAccountId", typeof(int),
                    "DateOfBirth", typeof(DateTime), "Gender", typeof(int), "StartDate", typeof(DateTime), "EmploymentBasis", typeof(int),
                    "EmploymentCategory", typeof(int), "EmploymentStatus", typeof(int), "EmploymentClassificationId", typeof(int),
                    "PayslipDeliveryMethod", typeof(int), "Notes", typeof(string), "WageType", typeof(int), "AnnualSalary", typeof(decimal),
                    "HourlyRate", typeof(decimal), "PayFrequency", typeof(int), "WeeklyPayPeriodHours", typeof(decimal), "PaymentMethodId", typeof(int),
                    "BankStatementText", typeof(string), "BankReference", typeof(string), "TaxTableId", typeof(int), "WithholdingVariationRate", typeof(decimal),
                    "TotalRebates", typeof(decimal), "ExtraTax", typeof(decimal), "BillingRate", typeof(decimal), "CostPerHour", typeof(decimal),
                    "DefaultPayrollCategoryId", typeof(int), "EmployeeTerminationDetailsId", typeof(int), "PayslipMemo", typeof(string),
                    "IsSystem", typeof(bool), "SuperannuationFundId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsDataSetTableAdapters
{
    public class EmployeePayrollDetailsTableAdapter : TableAdapterBase<EmployeePayrollDetailsDataSet.EmployeePayrollDetailsDataTable>
    {
        /// <summary>
        /// The column string is split over several concatenated literals, and each piece except the
        /// last ends with a comma; dropping that comma would run two column names together at the
        /// join.
        /// </summary>
        public EmployeePayrollDetailsTableAdapter()
            : base("EmployeeId,WagesExpenseAccountId,DateOfBirth,Gender,StartDate,EmploymentBasis,EmploymentCategory,EmploymentStatus,EmploymentClassificationId," +
                "PayslipDeliveryMethod,Notes,WageType,AnnualSalary,HourlyRate,PayFrequency,WeeklyPayPeriodHours,PaymentMethodId,BankStatementText,BankReference," +
                "TaxTableId,WithholdingVariationRate,TotalRebates,ExtraTax,BillingRate,CostPerHour,DefaultPayrollCategoryId,EmployeeTerminationDetailsId," +
                "PayslipMemo,IsSystem,SuperannuationFundId")
        {
        }

        /// <summary>
        /// Nullable parameters mark the values a caller may leave empty: the two dates and the
        /// classification, payment method, tax table, default payroll category, termination details
        /// and superannuation fund ids. The string arguments may also be passed as null. Every
        /// other value is required.
        /// </summary>
        public int Insert(int employeeId, int wagesExpenseAccountId, DateTime? dateOfBirth, int gender, DateTime? startDate, int employmentBasis,
            int employmentCategory, int employmentStatus, int? employmentClassificationId, int payslipDeliveryMethod, string notes, int wageType,
            decimal annualSalary, decimal hourlyRate, int payFrequency, decimal weeklyPayPeriodHours, int? paymentMethodId, string bankStatementText,
            string bankReference, int? taxTableId, decimal withholdingVariationRate, decimal totalRebates, decimal extraTax, decimal billingRate,
            decimal costPerHour, int? defaultPayrollCategoryId, int? employeeTerminationDetailsId, string payslipMemo, bool isSystem,
            int? superannuationFundId) =>
            InsertRow(employeeId, wagesExpenseAccountId, dateOfBirth, gender, startDate, employmentBasis, employmentCategory, employmentStatus,
                employmentClassificationId, payslipDeliveryMethod, notes, wageType, annualSalary, hourlyRate, payFrequency, weeklyPayPeriodHours,
                paymentMethodId, bankStatementText, bankReference, taxTableId, withholdingVariationRate, totalRebates, extraTax, billingRate, costPerHour,
                defaultPayrollCategoryId, employeeTerminationDetailsId, payslipMemo, isSystem, superannuationFundId);
    }
}
