using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VALNEVIK.Huxley.Utilities.Cryptography
{
    public static class CryptographyHelper
    {
        /// <summary>
        /// True when the MD5 hash of the text's ASCII bytes equals the stored 16-byte hash.
        /// </summary>
        public static bool VerifyMd5Hash(string text, byte[] storedHash)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.ASCII.GetBytes(text)).SequenceEqual(storedHash);
            }
        }
    }
}
