namespace VALNEVIK.Huxley.API
{
    /// <summary>The change a user audit row records.</summary>
    public enum ChangeType : byte
    {
        UpdateOrInsert,
    }
}
