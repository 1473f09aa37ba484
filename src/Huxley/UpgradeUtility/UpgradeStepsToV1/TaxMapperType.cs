/*
 * Names four tax mapper kinds valued 0 to 3; CollectedMapper is the default.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public enum TaxMapperType
    {
        CollectedMapper, //taxmCollected,
        PayedMapper, //taxmPayed,
        CalculationMapper,
        RoundingMapper
    }
}
