namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Premier remittance status; the statuses below Remitted map onto DeliveryType by adding one.
    /// </summary>
    public enum PremierRemitStatusType
    {
        Remitted = 3
    }
}
