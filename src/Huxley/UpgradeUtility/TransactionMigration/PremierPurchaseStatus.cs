/*
 * Open purchase status 1, closed order status 3, and an automatic delivery action with implicit
 * value 0.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierPurchaseStatus
    {
        PURCHASE_ORSTATUS_OPEN = 1
    }

    public enum PremierPurchaseOrStatus
    {
        PURCHASE_OR_STATUS_CLOSED = 3
    }

    public enum PremierDeliveryAction
    {
        PURCHASE_DELIVERY_ACTION_AUTO
    }
}
