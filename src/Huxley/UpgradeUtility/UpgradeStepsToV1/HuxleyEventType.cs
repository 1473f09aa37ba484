namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// BusinessEvent.Type of a migrated event; some names are kept for the line types of allocations.
    /// A purchase (7) whose sale/purchase status is 5 is stored as 8. BankDepositPostMigrateStep
    /// reads 2, 4 to 6, 9 to 12, 14, 15 and 20 as interbranch and purchase order events, so no
    /// event that can be deposited takes those codes. PAYMENT is the purchase that a supplier payment
    /// pays.
    /// </summary>
    public enum HuxleyEventType
    {
        Invoice = 1,
        AppliedSaleDebitMemo = 1,
        ReceivePayment = 3,
        PaymentReceived = 3,
        SaleReceipt = 3,
        PurchaseEvent = 7,
        AppliedPurchaseCreditMemo = 7,
        PAYMENT = 7,
        ReceiveMoney = 13,
        CreditMemo = 13,
        NonTradePayment = 16,
        DebitMemo = 16,
        PaymentMade = 17,
        InvoicePayment = 17,
        Refund = 18,
        RefundPayment = 19,
        BankDeposit = 21,
        Deposit = 22,
        TransferMoney = 23,
        GeneralJournal = 24,
        PayEmployeeAppOnly = 25,
        InternalPayEmployeeAppPayOnly = 25,
        PayEmployeeWithPayLiability = 26,
        InternalPayEmployeeWithPayLiability = 26,
        BankExpense = 26,
        PayEmployeeAndPayLiability = 27,
        InternalPayEmployeeAndPayLiability = 27,
        InternalPayEmployeeSuperannuation = 28,
        InventoryAdjust = 29,
        BuildItem = 30,
        SaleAllocationCash = 31,
        SaleAllocationInvoice = 32,
        CashReceiptAllocation = 33,
        CASH_PAYMENT_ALLOCATION = 34,
        PurchaseAllocation = 35,
        CashAllocation = 36,
        CASH_PAYMENT_ALLOCATION_FOR_PURCHASE = 37,
        CASH_PAYMENT_ALLOCATION_FOR_PURCHASE_ORDER = 38,
        SaleTransition = 39,
        SaleOrderTransition = 40,
        SaleDepositTransition = 41,
        SaleOrderToInvoice = 42,
        PurchaseOrder = 43,
        CashEvent = 44
    }
}
