namespace VALNEVIK.Huxley.API.Entities
{
    // Bit positions in the "cf" flags of a Premier cash transaction line. Bits 4 to 7 hold the
    // cash origin, 12 a payable category, 15 a foreign or non-GST line, 18 the inclusive
    // calculation, 20 and 21 the employee payment method, 29 an adjustment by amount.

    public static class CashTransactionBitField
    {
        public const int TransferLine = 0;
        public const int VisaAssignAmountLine = 1;
        public const int ChequeAlreadyPrinted = 2;
        public const int ElectronicLine = 3;
        public const int IsCredited = 8;
        public const int Period13Message = 9;
        public const int BankDepositLine = 10;
        public const int UnclaimedTax = 11;
        public const int IsTaxInclusive = 17;
    }

    public static class CashTransactionCfType
    {
        public const int cIsCreditBalance = 8;
    }

    /// <summary>Deposit states of a Premier cash transaction; from CASH_SET_BANKED_IS_RECON on it is reconciled.</summary>
    public enum CashTransactionStatus
    {
        CASH_SET_BANKED_IS_RECON = 2,
    }

    /// <summary>Premier source journals of a cash transaction.</summary>
    public enum Journal
    {
        Supplier,
        Client,
    }
}
