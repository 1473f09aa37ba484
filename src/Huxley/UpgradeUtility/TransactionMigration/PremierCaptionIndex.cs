/*
 * Declares caption index 32, named Transaction, as its only member.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierCaptionIndex
    {
        Transaction = 32
    }
}
