/*
 * Employee payment line types, implicitly numbered by position from HourlyWagesLine 0 to
 * ReimbursementLine 8.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// EmployeePaymentEventLine.Type.
    /// </summary>
    public enum HuxleyEmpPayeventType
    {
        HourlyWagesLine,
        Deduction,
        SuperannuationLine,
        PayGTaxLine,
        FringeBenefitTaxLine,
        ExpenseLine,
        AccruedLine,
        LiabilityLine,
        ReimbursementLine
    }
}
