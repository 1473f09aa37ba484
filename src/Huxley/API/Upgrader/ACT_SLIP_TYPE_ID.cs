namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>
    /// The kind of document an activity slip is invoiced on; it prefixes the keys of the
    /// activity slip invoice map ("0_42" is invoice 42).
    /// </summary>
    public enum ACT_SLIP_TYPE_ID
    {
        INVOICE_ACTIVITY_SLIP = 0,
        CASH_RECEIPT_ACTIVITY_SLIP = 2,
    }
}
