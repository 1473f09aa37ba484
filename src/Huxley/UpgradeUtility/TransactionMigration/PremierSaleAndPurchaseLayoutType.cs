namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Invoice layout (InvType) of a Premier sale or purchase.
    /// </summary>
    public enum PremierSaleAndPurchaseLayoutType
    {
        Item = 1,
        TimeBilling = 3
    }
}
