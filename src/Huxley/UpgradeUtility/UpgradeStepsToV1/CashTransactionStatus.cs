namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum CashTransactionStatus
    {
        CASH_SET_BANKED_IS_RECON = 1
    }

    /// <summary>
    /// Premier journal of a cash line, as the finance charge matching reads it.
    /// </summary>
    public enum Journal
    {
        Transaction,
        Client,
        Supplier
    }

    public static class GCIndex
    {
        public const int NONZERO_AMOUNTS = 0;
    }
}
