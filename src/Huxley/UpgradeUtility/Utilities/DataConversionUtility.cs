namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Reads the flag fields of Premier records (cf, ivf, tif ...), where bit 0 is the lowest bit.
    /// </summary>
    public static class DataConversionUtility
    {
        public static bool GetBooleanFromBitFields(this long bitFields, int bit)
        {
            return ((bitFields >> bit) & 1) == 1;
        }

        public static bool GetBooleanFromBitFields(this int bitFields, int bit) => GetBooleanFromBitFields((long)bitFields, bit);

        /// <summary>
        /// Reads a number stored in bitCount bits starting at firstBit, e.g. (0x50, 4, 4) gives 5.
        /// </summary>
        public static int GetIntFromBitFields(long bitFields, int firstBit, int bitCount)
        {
            return (int)((bitFields >> firstBit) & ((1L << bitCount) - 1));
        }
    }
}
