using System;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Header columns shared by the business event, order and quote rows that a sale or purchase
    /// migrates into.
    /// </summary>
    public interface ISaleAndPurchaseEvent
    {
        int RecordID { get; set; }
        int Status { get; set; }
        DateTime DateOccurred { get; set; }
        bool DateOccurredIs13Period { get; set; }
        DateTime PromisedDate { get; set; }
        string Description { get; set; }
        string Memo { get; set; }
        string Comment { get; set; }
        string Address { get; set; }
        string ReferenceForCard { get; set; }
        int CardId { get; set; }
        int CategoryId { get; set; }
        int TermsId { get; set; }
        int SalesPersonId { get; set; }
        int ReferralSourceId { get; set; }
        int ShippingMethodId { get; set; }
        int DeliveryAction { get; set; }
        int DeliveryIntention { get; set; }
        decimal CachedAmount { get; set; }
        decimal CachedAmountForeign { get; set; }
        decimal CachedTaxAmount { get; set; }
        decimal CachedTaxAmountForeign { get; set; }
        int ForeignCurrencyId { get; set; }
        string ForeignCurrencyCode { get; set; }
        decimal CurrencyExchangeRate { get; set; }
        int? BackOrderedSaleEventId { get; set; }
        int? BackOrderedPurchaseEventId { get; set; }
        int ActivitySlipTransactionId { get; set; }
    }

    /// <summary>
    /// Columns only a business event (an invoice or bill) has.
    /// </summary>
    public interface ISaleAndPurchaseInvoicedEvent
    {
        int Type { get; set; }
        int AccountID { get; set; }
        bool IsEditable { get; set; }
        bool IsDeletable { get; set; }
        bool IsSystem { get; set; }
        bool ReceiptPrinted { get; set; }
        DateTime CachedLastPaymentDate { get; set; }
        DateTime CachedDateClosed { get; set; }
        string CardFirstName { get; set; }
        string CardLastName { get; set; }
        string CardCompanyName { get; set; }
        int ReversalBusinessEventId { get; set; }
        int SourcePurchaseOrderId { get; set; }
    }
}
