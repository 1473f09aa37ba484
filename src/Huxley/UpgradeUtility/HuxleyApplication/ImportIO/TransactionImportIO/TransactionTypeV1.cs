namespace VALNEVIK.HuxleyApplication.ImportIO.TransactionImportIO
{
    /// <summary>
    /// Entry windows of imported general journal and cheque transactions (Premier window codes: 19
    /// general journal, 22 spend money).
    /// </summary>
    public enum TransactionTypeV1
    {
        JournalEntry = 19,
        WriteCheque = 22
    }
}
