/*
 * Delivery actions None and Delivery take implicit values 0 and 1.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum DeliveryAction
    {
        None,
        Delivery
    }

    public enum DeliveryType
    {
        None
    }
}
