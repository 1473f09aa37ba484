/*
 * Deposit statuses Unmatched, Matched and Processed take implicit values 0, 1 and 2.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierDepositStatusType
    {
        Unmatched,
        Matched,
        Processed
    }
}
