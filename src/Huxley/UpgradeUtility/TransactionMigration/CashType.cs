namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Entry windows of spend money, receive money and general journal sets (PremierWindowOwner
    /// codes: 19 general journal, 22 spend money, 23 receive money).
    /// </summary>
    public enum CashType
    {
        GeneralJournal = 19,
        CashPayment = 22,
        CashReceipt = 23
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
