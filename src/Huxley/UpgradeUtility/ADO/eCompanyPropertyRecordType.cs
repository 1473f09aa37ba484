/*
 * Holds a single CompanyProperty.Type value, eFlags, which is 0.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.ADO
{
    /// <summary>
    /// CompanyProperty.Type.
    /// </summary>
    public enum eCompanyPropertyRecordType
    {
        eFlags
    }
}
