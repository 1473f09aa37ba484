namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>Record types of the lines of a Premier sale or purchase.</summary>
    public enum SaleAndPurchaseDataLineType
    {
        SapdlItem,
        SapdlActivity,
    }

    /// <summary>Bit positions in the flags of a Premier sale or purchase line.</summary>
    public enum SaleAndPurchaseDataLineFlag
    {
        SapdlIncludeTax,
    }
}
