/*
 * Pairs an optional business event id with an integer deposit status.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public struct CashEventInfo
    {
        public int? BusinessEventId;
        public int DepositStatus;
    }
}
