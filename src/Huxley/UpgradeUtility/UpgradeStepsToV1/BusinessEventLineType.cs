namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Line types BankDepositPostMigrateStep gives deposit lines of interbranch and purchase order
    /// events.
    /// </summary>
    public enum BusinessEventLineType
    {
        InterbranchRequisiteReceive,
        InterbranchSaleSend,
        InterbranchSaleReceive,
        InterbranchCreditNoteSend,
        InterbranchCreditNoteReceive,
        InterbranchPurchaseSend,
        InterbranchPurchaseReceive,
        InterbranchDebitNoteSend,
        InterbranchDebitNoteReceive,
        PurchaseOrderWrite,
        PurchaseOrderRecordBill,
        PurchaseOrderRecordCredit
    }
}
