namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Bit numbers and codes of the Premier recurring sale and purchase records.
    /// </summary>
    public enum eInvFlags
    {
        ivIrvIncludeTax = 2
    }

    public enum SaleAndPurchaseDataLineFlag
    {
        SapdlIncludeTax
    }

    public enum eInvLayout
    {
        ivLayoutItemized = 1,
        ivLayoutTime = 3
    }

    public enum eSaleAndPurchaseLayoutType
    {
        ServiceSaleLayout,
        ItemizedLayout,
        ProfessionalLayout,
        TimeBillingLayout
    }

    /// <summary>
    /// Line type of a recurring sale or purchase line: a data line (0) is an item line unless it
    /// bills an activity. Codes 1 to 4 are header, subtotal and other lines.
    /// </summary>
    public enum SaleAndPurchaseDataLineType
    {
        SapdlItem = 0,
        SapdlActivity = 5
    }
}
