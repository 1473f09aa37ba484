namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Values compared with and written to sale and purchase rows in the allocation tasks.
    /// </summary>
    public enum RecordType
    {
        SALE = 22
    }

    public enum PurchaseOrderStatus
    {
        Open = 1
    }

    public enum SaleOrderStatus
    {
        OPEN
    }

    public enum CashMoveOrigin
    {
        PaiedBill
    }
}
