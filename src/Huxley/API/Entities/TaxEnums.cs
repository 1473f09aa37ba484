namespace VALNEVIK.Huxley.API.Entities
{

    // Bit positions in the "tif" flags of Premier tax information: bit 0 marks a changed row,
    // bits 3 and 4 hold the BAS report type.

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
