namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Record type of a Premier sale or purchase header.
    /// </summary>
    public enum PremierSaleAndPurchaseType
    {
        SaleInvoice = 22,
        cPSTTSale = 22,
        eX_Service = 22,
        PurchaseInvoice = 23
    }
}
