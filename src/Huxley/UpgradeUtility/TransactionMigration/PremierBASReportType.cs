namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Two-bit BAS report type of a tax information record (tif bits 3 and 4).
    /// </summary>
    public enum PremierBASReportType
    {
        None = 0,
        ProActivityStatement = 1,
        Credit = 2,
        AUSAccrualBasForNonGST = 3
    }

    public static class PremierBASReportTypeExtensions
    {
        /// <summary>
        /// A credit report holds input tax, the purchase side.
        /// </summary>
        public static bool IsPurchaseReport(this PremierBASReportType reportType)
        {
            return reportType == PremierBASReportType.Credit;
        }
    }
}
