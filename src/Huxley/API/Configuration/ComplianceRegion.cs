namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The country whose rules a company file follows. A Premier file stores it as the
    /// country's calling code (61 Australia, 64 New Zealand, 44 United Kingdom).
    /// </summary>
    public enum ComplianceRegion : short
    {
        UnitedStates = 1,
        Canada = 2,
        UnitedKingdom = 44,
        UK = UnitedKingdom,
        Australia = 61,
        ciAu = Australia,
        NewZealand = 64,
        NZ = NewZealand,
        ciNZ = NewZealand,
    }
}
