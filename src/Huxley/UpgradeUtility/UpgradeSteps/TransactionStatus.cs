namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeSteps
{
    /// <summary>
    /// Premier sale status of quotes (0) and orders (1); NONE is the status a migrated order
    /// starts with.
    /// </summary>
    public enum TransactionStatus
    {
        NONE = 0,
        QUOTE = 0,
        ORDER = 1
    }

    public enum SaleOrPurchaseRecordType
    {
        OrderEntry = 22
    }

    public enum SaleAndPurchaseRowFlags
    {
        Ivf2 = 2
    }
}
