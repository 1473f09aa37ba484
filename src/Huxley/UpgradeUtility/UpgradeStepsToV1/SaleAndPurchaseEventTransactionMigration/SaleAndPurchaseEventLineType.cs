namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.SaleAndPurchaseEventTransactionMigration
{
    /// <summary>
    /// Sale order and quote line types (the HuxleyEventLineType codes of sale lines).
    /// </summary>
    public enum SaleAndPurchaseEventLineType
    {
        Misc = 18,
        Item = 19
    }
}
