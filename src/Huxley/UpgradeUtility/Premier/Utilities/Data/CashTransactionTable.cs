namespace VALNEVIK.Premier.Utilities.Data
{
    /// <summary>
    /// Codes of the Premier cash transaction table.
    /// </summary>
    public static class CashTransactionTable
    {
        /// <summary>
        /// DepositStatus codes after unmatched (0), matched (1) and processed (2).
        /// </summary>
        public enum TransactionDepositStatus
        {
            dsPreparedBankDeposit = 3,
            dsDepositTransaction = 4
        }

        public enum TransactionRecordType
        {
            SpendMoney = 10
        }

        /// <summary>
        /// SourceWindow of the banking (bank deposit) window.
        /// </summary>
        public enum SourceWindowIDType
        {
            Banking = 19
        }

        /// <summary>
        /// Bit numbers in the cf flags.
        /// </summary>
        public enum Controlflags
        {
            TransactionEntryComplete = 13
        }
    }
}
