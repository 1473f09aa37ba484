/*
 * Holds a decimal maximum and minimum together as one mutable value type.
 */
namespace VALNEVIK.Huxley.UpgradeUtility
{
    public struct DecimalMaxMin
    {
        public decimal DecimalMax;
        public decimal DecimalMin;
    }
}
