/*
 * Pairs a payment event id with a line number as a value type.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public struct OrderDepositInfo
    {
        public int PaymentEventId;
        public int LineNumber;
    }
}
