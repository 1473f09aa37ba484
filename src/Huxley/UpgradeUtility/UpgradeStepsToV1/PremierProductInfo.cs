/*
 * Bundles multi-location, multi-user, payroll and basic flags with an integer product code as one
 * value type.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public struct PremierProductInfo
    {
        public bool IsMultiLocation;
        public bool IsMultiUser;
        public bool IsPayroll;
        public int ProdCode;
        public bool IsBasic;
    }
}
