/*
 * Declares record type code 23, named PURCHASE_ORDER, as its only member.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierRecordType
    {
        PURCHASE_ORDER = 23
    }
}
