namespace VALNEVIK.Huxley.API
{
    /// <summary>
    /// Statuses of a Premier sale or purchase (0 quote, 1 order, 2 bill, 3 completed,
    /// 4 incomplete, 5 order complete).
    /// </summary>
    public enum SaleAndPurchaseStatus
    {
        Quote = 0,
        Invoice = 2,
        ShippedNotInvoiced = 5,
    }
}
