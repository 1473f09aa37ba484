namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Company default account slots of the sales and purchases freight accounts.
    /// </summary>
    public enum PremierDefaultAccountType
    {
        cACAR = 9,
        cACAP = 16
    }

    /// <summary>
    /// Last invoice delivery method (PremierDeliveryType) that maps onto a delivery intention.
    /// </summary>
    public enum PremierInvoiceDeliveryWayType
    {
        cDeliveryMethodFax = 2
    }

    /// <summary>
    /// Journal codes: 0 keys sale and purchase activity slips, 3 and 4 are the payment and
    /// receipt journals (PremierSourceJournal).
    /// </summary>
    public enum premierTransactionJournalType
    {
        cJournalTypeSaleAndPurchase = 0,
        cJournalTypePayment = 3,
        cJournalTypeReceipt = 4,
        cJournalTypePayReceipt = 6
    }
}
