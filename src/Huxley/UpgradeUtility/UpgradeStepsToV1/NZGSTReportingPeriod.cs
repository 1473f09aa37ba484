/*
 * Reporting period and accounting basis choices, each implicitly numbered 0 to 2 in order.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum NZGSTReportingPeriod
    {
        MONTHLY,
        TWO_MONTHS,
        SIX_MONTHS
    }

    public enum NZGSTAccountingBasis
    {
        INVOICE,
        PAYMENT,
        CASH
    }
}
