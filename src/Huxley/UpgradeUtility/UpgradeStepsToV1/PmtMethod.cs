namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>How a supplier is paid: the payment method the supplier payment details store.</summary>
    public enum PmtMethod
    {
        Automated
    }
}
