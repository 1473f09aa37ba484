namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Screen recorded as the creator of an event whose Premier window was purged.
    /// </summary>
    public enum PremierPurgedWindow
    {
        PurgedInvoice,
        PurgedBill,
        PurgedBankspend
    }
}
