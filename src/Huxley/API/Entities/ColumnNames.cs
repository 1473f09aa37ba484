namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Amount columns of TaxTransactionComponent that tax is summed from.</summary>
    public static class TaxCalculationColumn
    {
        public const string Amount = "Amount";
        public const string AmountForeign = "AmountForeign";
    }

    /// <summary>The TaxTransactionComponent table and its tax columns.</summary>
    public static class TaxTransactionComponentColumn
    {
        public const string Table = "TaxTransactionComponent";
        public const string CalculatedTaxAmount = "CalculatedTaxAmount";
        public const string CalculatedTaxAmountForeign = "CalculatedTaxAmountForeign";
        public const string TaxBasisAmount = "TaxBasisAmount";
        public const string TaxBasisAmountForeign = "TaxBasisAmountForeign";
    }

    /// <summary>Columns of InventoriedItem.</summary>
    public static class InventoriedItemData
    {
        public const string CurrentValueOnHandForPurchases = "CurrentValueOnHandForPurchases";
    }
}
