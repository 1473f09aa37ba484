namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Bit numbers in the cf flags of Premier supplier buying and payment details.
    /// </summary>
    public enum SupplierBuyingDetailCFlags
    {
        DoNotUseFlags,
        UseRegistrationsAndCharges
    }

    public enum SupplierPaymentDetailCFlags
    {
        EnableCheques
    }

    public enum PmtMethod
    {
        Automated
    }
}
