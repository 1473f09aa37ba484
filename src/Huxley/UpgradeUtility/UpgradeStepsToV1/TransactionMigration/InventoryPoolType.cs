/*
 * Its values equal HuxleyInventoryPoolType's 1 to 3, pairing ItemInventoryPool with KnownCost and
 * ReceiveItemPool with ReceivedItems.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration
{
    /// <summary>
    /// InventoryPool.Type, as HuxleyInventoryPoolType.
    /// </summary>
    public enum InventoryPoolType
    {
        ItemInventoryPool = 1,
        ReceiveItemPool = 2,
        NegativeInventoryPool = 3
    }
}
