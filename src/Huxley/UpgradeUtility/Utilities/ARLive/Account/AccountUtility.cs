namespace VALNEVIK.Huxley.Utilities.ARLive.Account
{
    public static class AccountUtility
    {
        /// <summary>
        /// The account number as shown: the type digit, a dash and four digits, e.g. (1, 1100)
        /// gives "1-1100".
        /// </summary>
        public static string FormatAccountNumber(short accountType, int accountNumber)
        {
            return string.Format("{0}-{1:0000}", accountType, accountNumber);
        }
    }
}
