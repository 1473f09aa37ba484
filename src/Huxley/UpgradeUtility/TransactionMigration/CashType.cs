namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Entry windows of spend money, receive money and general journal sets (PremierWindowOwner).
    /// </summary>
    public enum CashType
    {
        GeneralJournal = 4,
        CashPayment = 5,
        CashReceipt = 6
    }

    public enum BasReportType
    {
        Purchases = 2
    }

    /// <summary>
    /// SaleAndPurchaseLine.LineType of an item or data line.
    /// </summary>
    public enum LineType
    {
        Item = 0
    }

    /// <summary>
    /// Tax types as indexes into the per-type totals (TaxCodeType values).
    /// </summary>
    public enum TaxType
    {
        Consolidated = 0,
        ImportDuty = 1,
        ABN = 4,
        Threshold = 6,
        WithholdingTax = 7
    }
}
