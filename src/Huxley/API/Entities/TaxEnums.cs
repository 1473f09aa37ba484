namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Sales tax types of a tax code (TaxCode.TaxCodeType).</summary>
    public enum SSTType
    {
        cSSTTypeGST,
        cSSTTypeInput,
        cSSTTypeOutput,
    }

    // Bit positions in the "tif" flags of Premier tax information: bit 0 marks a changed row,
    // bits 3 and 4 hold the BAS report type.

    public enum TaxInformationFlags
    {
        AUSBasReportType = 3,
    }

    public enum TaxInformationBitField
    {
        IsPositiveNegated = 1,
    }

    public static class TaxCodeTifType
    {
        public const int cTifTaxRateNotGuessable = 2;
    }

    public static class TaxTypeFunctions
    {
        public const int UseCalculationMethod = 5;
    }

    /// <summary>The kind of transaction a tax transaction component belongs to.</summary>
    public enum TaxTransactionComponentTypes
    {
        Invoice,
        Spend,
        Receive,
        Bill,
        Journal,
    }

}
