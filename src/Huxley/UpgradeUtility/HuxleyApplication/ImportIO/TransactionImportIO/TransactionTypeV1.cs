namespace VALNEVIK.HuxleyApplication.ImportIO.TransactionImportIO
{
    /// <summary>
    /// Entry windows of imported general journal and cheque transactions (Premier window codes).
    /// </summary>
    public enum TransactionTypeV1
    {
        JournalEntry = 4,
        WriteCheque = 5
    }
}
