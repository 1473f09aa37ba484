namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>The kind of work an upgrade step does.</summary>
    public enum StepType
    {
        Processing,
        Other,
        NonDatabaseRelated,
    }
}
