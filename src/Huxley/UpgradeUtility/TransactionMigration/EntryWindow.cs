/*
 * Declares entry window code 30 under the name Trans.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum EntryWindow
    {
        Trans = 30
    }
}
