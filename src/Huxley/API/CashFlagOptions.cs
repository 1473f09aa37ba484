namespace VALNEVIK.Huxley.API
{
    /// <summary>Bit positions in the "cf" flags of a Premier cash transaction line.</summary>
    public static class CashFlagOptions
    {
        public const int Credit = 8;
    }
}
