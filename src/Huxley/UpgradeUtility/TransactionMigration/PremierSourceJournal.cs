namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Premier journal a cash line was posted in: 1 sales, 2 purchases, 3 payments, 4 receipts,
    /// 5 inventory (see the purge patch in CashTransactionTableMigratorStep).
    /// </summary>
    public enum PremierSourceJournal
    {
        DebitFinCharge = 1,
        BillFinCharge = 2,
        eX_CashPayment = 3,
        SpendJrnl = 3,
        PurchasePayment = 3,
        PayBill = 3,
        DEPOSIT = 3,
        FINANCIAL_CHARGES_2 = 3,
        ReceiptJrnl = 4,
        SalesReceipt = 4,
        Refund = 4,
        ReceiveRefund = 4,
        FINANCIAL_CHARGES = 4
    }
}
