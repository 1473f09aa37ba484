/*
 * Declares sale and purchase record type 22, named Sale, as its only member.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierSaleAndPurchaseRecordType
    {
        Sale = 22
    }
}
