namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Activity slip kind in the keys of UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap
    /// ("0_" + invoice id for invoices).
    /// </summary>
    public enum ACT_SLIP_TYPE_ID
    {
        INVOICE_ACTIVITY_SLIP = 0,
        CASH_RECEIPT_ACTIVITY_SLIP = 2
    }
}
