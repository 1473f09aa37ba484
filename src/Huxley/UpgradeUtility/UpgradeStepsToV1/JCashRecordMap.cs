/*
 * Pairs a job id with a decimal amount as a plain value type.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public struct JCashRecordMap
    {
        public int JobId;
        public decimal Amount;
    }
}
