namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// BusinessEventLine.Type. The numbered ones are the codes the migration steps use directly:
    /// purchase lines 12 and 13 (27 once received), sale lines 18 and 19, freight 16 and 22,
    /// build 25 and adjustment 26.
    /// </summary>
    public enum HuxleyEventLineType
    {
        NonTradeDebitLine = 1,
        NonTradeCreditLine = 2,
        TaxLine = 3,
        BankTransferLine = 4,
        VisaAssignAmountLine = 5,
        AppPayHourlyWagesLine = 6,
        AppPayDeductionLine = 7,
        AppPaySuperannuationLine = 8,
        SuperannuationLine = 8,
        AppPayPAYGTaxLine = 9,
        AppPayFringeBenefitTaxLine = 10,
        AppPayExpenseLine = 11,
        PurchaseIncomeLine = 12,
        ReceiveItem = 13,
        PurchaseReceiveItemEvent = 13,
        BillReceiveItemEvent = 13,
        AppPayAccruedLine = 14,
        PurchaseFreightLine = 16,
        AppPayAllowanceLine = 15,
        AppPayLiabilityLine = 17,
        InvoiceIncomeLine = 18,
        InvoiceItem = 19,
        SaleDeliverItemEvent = 19,
        SaleAllocationLineInvoice = 20,
        SaleAllocationLineCash = 21,
        SaleFreightLine = 22,
        SaleAllocationLineSaleOrder = 23,
        BuildItem = 25,
        BuildItemEvent = 25,
        AdjustInventory = 26,
        AdjustmentItemEvent = 26
    }
}
