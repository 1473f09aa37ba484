namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Screen recorded as the creator of an event whose Premier window was purged; the purged bank
    /// spend window 77 also marks an event as not editable.
    /// </summary>
    public enum PremierPurgedWindow
    {
        PurgedInvoice,
        PurgedBill,
        PurgedBankspend = 77
    }
}
