using VALNEVIK.Huxley.UpgradeUtility;
using Xunit;

namespace UpgradeUtility.Tests
{
    public class PremierDecryptionTests
    {
        [Fact]
        public void DecryptString_ShiftsEachCharacterBackByTheKeyCycle()
        {
            // The key cycles over its first four characters: 'F', 'x', 'x', 'C'.
            var encrypted = new string(new[] { (char)('1' + 'F'), (char)('2' + 'x'), (char)('3' + 'x'), (char)('4' + 'C'), (char)('5' + 'F') });

            Assert.Equal("12345", new PremierDecryption().DecryptString(encrypted));
            Assert.Equal(string.Empty, new PremierDecryption().DecryptString(string.Empty));
        }
    }
}
