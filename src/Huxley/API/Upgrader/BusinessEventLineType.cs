namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>Types of deposited business event lines, after the event they come from.</summary>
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
        PurchaseOrderRecordCredit,
    }
}
