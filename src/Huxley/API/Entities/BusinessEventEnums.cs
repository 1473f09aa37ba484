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

    /// <summary>
    /// The status of a recurring sale or purchase: 0 memorised (quote templates), 1 recurring
    /// (order templates), as the template lines' status switch reads it.
    /// </summary>
    public enum BusinessEventRecordStatus
    {
        Memorised,
        Recurring,
        Posted,
        Saved,
    }

    /// <summary>
    /// Types of business event templates: the type of the event that the template creates (a sale
    /// 1, a purchase 7), as BusinessEventTypeMapper gives it.
    /// </summary>
    public enum BusinessEventTemplateType
    {
        SaleQuoteTemplate = 1,
        PurchaseQuoteTemplate = 7,
    }

}
