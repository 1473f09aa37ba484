/*
 * Selects one of three custom lists; List1 is value 0 and the default.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum CustomListIndex
    {
        List1,
        List2,
        List3
    }
}
