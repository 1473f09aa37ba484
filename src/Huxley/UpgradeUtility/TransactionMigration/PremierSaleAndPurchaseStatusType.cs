namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Status of a Premier sale or purchase: quotes 0, orders 1 and 5, invoices from 2.
    /// </summary>
    public enum PremierSaleAndPurchaseStatusType
    {
        cPSTProposed = 0,
        cPSTOpen = 2,
        Open = 2,
        Outstanding = 2,
        eX_OutstandingInvoice = 2,
        cPSTClosed = 3,
        Closed = 3,
        cPSTPaid = 4,
        Paid = 4,
        cPSTApproved = 5
    }
}
