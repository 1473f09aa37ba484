/*
 * Immutable holder for a name, an integer type and an optional description, which defaults to
 * empty; all three are set once in the constructor.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ReportablePaymentSummaryField
    {
        public ReportablePaymentSummaryField(string name, int type, string description = "")
        {
            this.Name = name;
            this.Type = type;
            this.Description = description;
        }

        public string Description { get; private set; }
        public string Name { get; private set; }
        public int Type { get; private set; }
    }
}
