namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Bit numbers in the ivf flags of a Premier sale or purchase; bit 2 marks a tax inclusive
    /// invoice.
    /// </summary>
    public static class PurchaseIVFType
    {
        public const int cIsTaxInclusiveOnScreen = 2;
        public const int cIsLockedForCashMatching = 3;
        public const int cDateOccuredInLast13Period = 4;
    }

    public static class VersionLegacyItemHelper
    {
        public enum IvfMask
        {
            IPL = 5
        }
    }

    /// <summary>
    /// Bit numbers in the tif flags of a Premier tax information record.
    /// </summary>
    public static class TaxCodeTifType
    {
        public const int cTifTaxRateNotGuessable = 5;
    }

    /// <summary>
    /// Bit numbers in the cf flags of a Premier cash transaction line.
    /// </summary>
    public static class CashTransactionCfType
    {
        public const int cIsCreditBalance = 8;
    }

    /// <summary>
    /// Premier sales tax type, as stored in TaxCodeType.
    /// </summary>
    public enum SSTType
    {
        cSSTTypeInput = 0,
        cSSTTypeOutput = 2,
        cSSTTypeGST = 3
    }

    /// <summary>
    /// Source window of a sale or purchase (PremierWindowOwner codes 0, 26 and 27).
    /// </summary>
    public enum WindowType
    {
        cWindowTypeUnknown = 0,
        cWindowSaleAndPurchaseEnterSaleInvoice = 26,
        cWindowSaleAndPurchaseEnterPurchaseBill = 27
    }

    public enum PurchaseOrderStatusType
    {
        cPurchaseOrderClosedByStockUpdate = 1
    }

    /// <summary>
    /// Sale or purchase status, as PremierSaleAndPurchaseStatusType stores it.
    /// </summary>
    public enum SaleAndPurchaseStatus
    {
        Quote = 0,
        Invoice = 2,
        ShippedNotInvoiced = 5
    }
}
