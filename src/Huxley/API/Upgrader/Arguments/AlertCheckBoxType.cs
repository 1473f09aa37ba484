namespace VALNEVIK.Huxley.API.Upgrader.Arguments
{
    /// <summary>The alert option of a recurring transaction; with AlertAndMemorised its schedule is sub-periodic.</summary>
    public enum AlertCheckBoxType
    {
        No = 0,
        AlertAndMemorised = 2,
    }
}
