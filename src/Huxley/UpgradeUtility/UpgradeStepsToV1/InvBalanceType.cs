/*
 * Names seven balance kinds valued 0 to 6 in declaration order; OrigBalance is the default.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum InvBalanceType
    {
        OrigBalance,
        PaidBalance,
        DepositBalance,
        TaxBalance,
        CreditBalance,
        FreightBalance,
        DiscountBalance
    }
}
