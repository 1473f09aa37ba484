namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The value column a CompanyProperty row uses (1 int, 2 decimal, 3 string, 4 bool, 5 date,
    /// in the order of its value columns).
    /// </summary>
    public enum CompanyPropertyTypes
    {
        STRING = 3,
    }
}
