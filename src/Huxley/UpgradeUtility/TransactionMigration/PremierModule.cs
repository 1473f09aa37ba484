/*
 * Declares a single module, Cash, with implicit value 0.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierModule
    {
        Cash
    }
}
