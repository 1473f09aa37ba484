namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum HuxleyInventoryTransactionType
    {
        ReceiveItem,
        InvoiceItem2,
        BuildItem,
        Adjust
    }

    public enum HuxleyInventoryEntryType
    {
        Managed
    }

    /// <summary>
    /// InventoryPool.Type; the open known cost pools are read as Type 1 and received items as 2.
    /// </summary>
    public enum HuxleyInventoryPoolType
    {
        KnownCost = 1,
        ReceivedItems = 2,
        NegInventory = 3
    }
}
