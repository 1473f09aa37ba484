/*
 * Holds one purchase invoice code, 23, which equals PremierSaleAndPurchaseType.PurchaseInvoice.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public enum PremierTransPurchaseType
    {
        PtpvInvoice = 23
    }
}
