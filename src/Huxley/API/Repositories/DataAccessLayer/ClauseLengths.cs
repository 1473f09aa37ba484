namespace VALNEVIK.Huxley.API.Repositories.DataAccessLayer
{
    /// <summary>Lengths of text columns.</summary>
    public static class ClauseLengths
    {
        public const int Length255 = 255;
    }
}
