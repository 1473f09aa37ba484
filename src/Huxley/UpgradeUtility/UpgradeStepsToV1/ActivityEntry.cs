/*
 * Pairs a record id with decimal hours paid as a value type.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public struct ActivityEntry
    {
        public int RecordId;
        public decimal HoursPaid;
    }
}
