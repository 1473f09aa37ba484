/*
 * Declares the column contracts used to fill sale and purchase rows, one interface per group of
 * columns. SaleAndPurchaseEventRow implements the event header contract, and
 * SaleAndPurchaseEventLineRow implements all three line contracts. Because of this, code typed
 * against an interface can fill rows of different order and quote tables alike. The implementing
 * rows map each property to the table column of the same name.
 */
using System;

namespace VALNEVIK.Huxley.UpgradeUtility.EntityDataSet
{
    /// <summary>
    /// The header columns that the sale and purchase migration fills on a business event, order or
    /// quote row.
    /// </summary>
    public interface ISaleAndPurchaseEvent
    {
        /// <summary>
        /// Settable here, unlike the line contract's RecordID, so a header's key is assigned by
        /// whoever fills it.
        /// </summary>
        int RecordID { get; set; }
        int Status { get; set; }
        DateTime DateOccurred { get; set; }
        bool DateOccurredIs13Period { get; set; }
        string Description { get; set; }
        string ReferenceForCard { get; set; }
        int DeliveryAction { get; set; }
        int DeliveryIntention { get; set; }
        int TermsId { get; set; }
        DateTime PromisedDate { get; set; }
        string Address { get; set; }
        string Memo { get; set; }
        string Comment { get; set; }
        int ShippingMethodId { get; set; }
        int CardId { get; set; }
        int CategoryId { get; set; }
        int ReferralSourceId { get; set; }
        int SalesPersonId { get; set; }
        decimal CachedAmount { get; set; }
        decimal CachedTaxAmount { get; set; }
        decimal CachedAmountForeign { get; set; }
        decimal CachedTaxAmountForeign { get; set; }
        /// <summary>
        /// The two back-order ids are the only nullable members of this contract, so an absent back
        /// order is null.
        /// </summary>
        int? BackOrderedSaleEventId { get; set; }
        int? BackOrderedPurchaseEventId { get; set; }
        int ForeignCurrencyId { get; set; }
        string ForeignCurrencyCode { get; set; }
        decimal CurrencyExchangeRate { get; set; }
        int ActivitySlipTransactionId { get; set; }
    }

    /// <summary>The columns of an invoiced (business event) sale or purchase.</summary>
    public interface ISaleAndPurchaseInvoicedEvent
    {
        int Type { get; set; }
        int AccountID { get; set; }
        int ReversalBusinessEventId { get; set; }
        int SourcePurchaseOrderId { get; set; }
        bool IsEditable { get; set; }
        bool IsDeletable { get; set; }
        bool ReceiptPrinted { get; set; }
        DateTime CachedDateClosed { get; set; }
        DateTime CachedLastPaymentDate { get; set; }
        bool IsSystem { get; set; }
        string CardFirstName { get; set; }
        string CardLastName { get; set; }
        string CardCompanyName { get; set; }
    }

    /// <summary>The columns every sale and purchase line has.</summary>
    public interface ISaleAndPurchaseEventLine
    {
        /// <summary>
        /// Has no setter, so code working through this contract cannot assign line keys. In the
        /// auto-insert quote line table, RecordID is marked as identity.
        /// </summary>
        int RecordID { get; }
        int Type { get; set; }
        int LineNumber { get; set; }
        int AccountId { get; set; }
        int JobId { get; set; }
        string Description { get; set; }
        DateTime Date { get; set; }
        decimal Amount { get; set; }
        decimal AmountForeign { get; set; }
        bool IsReimbursed { get; set; }
    }

    /// <summary>The tax transaction of a sale and purchase line.</summary>
    public interface ISaleAndPurchaseTaxEventLine
    {
        int TaxTransactionId { get; set; }
    }

    /// <summary>The item, activity and unit columns of a sale and purchase line.</summary>
    public interface ISaleAndPurchaseItemEventLine
    {
        int ItemId { get; set; }
        int ActivityId { get; set; }
        int LocationId { get; set; }
        decimal UnitCount { get; set; }
        decimal UnitAmount { get; set; }
        decimal UnitAmountForeign { get; set; }
        decimal UnitAmountInclusive { get; set; }
        decimal UnitAmountInclusiveForeign { get; set; }
        decimal PercentDiscount { get; set; }
    }
}
