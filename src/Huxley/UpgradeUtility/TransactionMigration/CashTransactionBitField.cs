namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Bit numbers in the Cf flags of a Premier cash transaction line.
    /// </summary>
    public static class CashTransactionBitField
    {
        public const int ChequeAlreadyPrinted = 0;
        public const int TransferLine = 1;
        public const int VisaAssignAmountLine = 2;
        public const int ElectronicLine = 3;
        public const int IsCredited = 8;
        public const int Period13Message = 9;
        public const int BankDepositLine = 10;
        public const int UnclaimedTax = 12;
        public const int IsTaxInclusive = 17;
    }

    public static class CashFlagOptions
    {
        public const int Credit = CashTransactionBitField.IsCredited;
    }

    public enum CashTransactionSummary
    {
        Withdrawal = CashTransactionBitField.IsCredited
    }

    /// <summary>
    /// Bit numbers in the Tif flags of a Premier tax information record.
    /// </summary>
    public enum TaxInformationBitField
    {
        IsPositiveNegated = 1
    }

    public static class TaxTypeFunctions
    {
        public const int UseCalculationMethod = 2;
    }

    public enum TaxInformationFlags
    {
        AUSBasReportType = 3
    }
}
