/*
 * Reverses a per-character shift by subtracting key characters from each input character.
 */
namespace VALNEVIK.Huxley.UpgradeUtility
{
    public class PremierDecryption
    {
        // For Premier
        private const string PASSWORDTHINGY = "FxxCNc45yWFgHhjhA9snwP68G6aF645hhnvdA78GfG4t3xXyvV9EtBYt34E69oV%3";
        
        public string DecryptString(string swork) // Takes a string and decrypts it
        {
            var sResult = string.Empty;
            var iLen = swork.Length;
            if (iLen > 0)
            {
                char[] cArr = swork.ToCharArray(0, iLen);
                for (int i = 0; i < iLen; i++)
                {
                    // Only the first four key characters are used, cycling by position, so the
                    // character at index 5 is shifted by key index 1; a null input throws, and an
                    // empty input returns an empty string.
                    cArr[i] -= PASSWORDTHINGY[i % 4];
                    sResult = sResult + cArr[i];
                }
            }

            return sResult;
        }
    }
}
