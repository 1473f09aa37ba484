namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Types of business events (BusinessEvent.Type). A purchase order (7) whose order is complete
    /// is stored as a purchase bill (8).
    /// </summary>
    public enum BusinessEventType
    {
        Quote = 1,
        SalesOrder = 2,
        PurchaseOrder = 7,
        PurchaseBill = 8,
    }

    /// <summary>The status of a recurring sale or purchase.</summary>
    public enum BusinessEventRecordStatus
    {
        Posted,
        Saved,
        Memorised,
        Recurring,
    }

    /// <summary>Types of business event templates.</summary>
    public enum BusinessEventTemplateType
    {
        SaleQuoteTemplate,
        PurchaseQuoteTemplate,
    }

    /// <summary>How an event is meant to be delivered; Premier remit statuses map on by adding one.</summary>
    public enum DeliveryType
    {
        None = 0,
    }

    /// <summary>Bit positions in the "ivf" flags of a Premier sale or purchase.</summary>
    public static class PurchaseIVFType
    {
        public const int cDateOccuredInLast13Period = 0;
        public const int cIsLockedForCashMatching = 1;
        public const int cIsTaxInclusiveOnScreen = 2;
    }

    /// <summary>Order statuses of a closed Premier purchase order.</summary>
    public enum PurchaseOrderStatusType
    {
        cPurchaseOrderClosedByStockUpdate = 6,
    }

    /// <summary>The screen a Premier sale or purchase was entered in; unknown when 0.</summary>
    public enum WindowType
    {
        cWindowTypeUnknown = 0,
        cWindowSaleAndPurchaseEnterSaleInvoice = 26,
        cWindowSaleAndPurchaseEnterPurchaseBill = 27,
    }
}
