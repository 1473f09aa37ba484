// Stand-in for the legacy Premier reader API's company file description.
namespace Huxley.Core.PrmReaderAPI
{
    public static class PrmCompanyFile
    {
        /// <summary>Slots of the company record's default accounts, numbered from 1 (defAccount(0) is slot 1).</summary>
        public static class Fields
        {
            public const int TradeDebtorAccount = 7;
            public const int TradeCreditorAccount = 13;
        }
    }
}
