namespace VALNEVIK.Huxley.UpgradeUtility
{
    /// <summary>
    /// The type of a migrated payroll category, as PRCategoryTableMigrateStep stores it (and
    /// UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap holds it): 2 hourly wages, 3 deduction,
    /// 4 entitlement, 5 employer expense, 7 tax, 8 salary sacrifice, 9 employee additional super,
    /// 10 employer super, 11 linked hours. DeductionAmount names the deduction type that the job
    /// split compares. The other types are not produced by the migration.
    /// </summary>
    public enum PayrollCategoryType
    {
        HourlyWages = 2,
        Deduction = 3,
        EntitlementsAccrual = 4,
        Expenses = 5,
        PAYGTax = 7,
        ReportableTax = 8,
        WorkPlaceGiving = 9,
        Superannuation = 10,
        LinkedHourlyWages = 11,
        Allowance,
        DeductionAmount = Deduction,
        EmployerExpenseBase = 14,
        FringeBenefitTax,
        Liability,
        NontaxablePayment,
        Reimbursement,
        ReportablePaymentSummary,
        SuperannuationPayment,
        TaxPercentAfterTaxableEarningAmounts,
        TaxPercentBeforeTaxableEarningAmounts,
        TaxPercentTaxableEarningAmounts,
        TaxablePayment,
    }
}
