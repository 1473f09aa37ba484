namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>The features of a Premier file that decide whether it can be upgraded.</summary>
    public enum UpgradeFileFeatures
    {
        Normal = 0,
        MultiCurrency = 1,
        Enterprise = 2,
    }
}
