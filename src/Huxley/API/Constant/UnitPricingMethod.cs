namespace VALNEVIK.Huxley.API.Constant
{
    /// <summary>How an item's selling price is worked out; 2 stands for any other method.</summary>
    public enum UnitPricingMethod
    {
        ActualSellingPrice = 0,
        BaseSellingPrice = 1,
    }
}
