/*
 * Four delivery kinds valued 0 to 3; PrintedType is the enum default.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum PremierDeliveryType
    {
        PrintedType,
        EmailedType,
        PrintedEmailedType,
        AlreadyType
    };
}
