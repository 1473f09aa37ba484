namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Status of a Premier sale or purchase: quotes 0, orders 1 and 5, invoices from 2. Outstanding
    /// and eX_OutstandingInvoice name the order status 1, whose records the order tables hold.
    /// </summary>
    public enum PremierSaleAndPurchaseStatusType
    {
        cPSTProposed = 0,
        Outstanding = 1,
        eX_OutstandingInvoice = 1,
        cPSTOpen = 2,
        Open = 2,
        cPSTClosed = 3,
        Closed = 3,
        cPSTPaid = 4,
        Paid = 4,
        cPSTApproved = 5
    }
}
