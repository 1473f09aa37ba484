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

}
