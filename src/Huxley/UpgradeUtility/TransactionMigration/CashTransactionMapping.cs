namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public static class CashTransactionMapping
    {
        public enum CashTransactionFlag
        {
            CreditCashTransactionWriteOff = CashTransactionBitField.IsCredited,
            // First bit of the four-bit entry origin field.
            EntryOrigin = 4
        }

        public enum EntryOrigin
        {
            StandardPayment = 1
        }
    }
}
