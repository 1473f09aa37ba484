namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Cf flags shared by the cash transaction migration tasks.
    /// </summary>
    public abstract class BaseTransactionMigrationTask
    {
        public enum CashTransactionFlag
        {
            CloseTransaction = CashTransactionBitField.IsCredited
        }
    }
}
