namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>Where a company file lives: a Premier file (legacy) or a company database.</summary>
    public interface IRepositoryDetails
    {
        bool IsLegacyRepository { get; set; }
        string Name { get; set; }
        string Server { get; set; }
        string Instance { get; set; }
        string Location { get; set; }
        string MajorVersion { get; set; }
        string MinorVersion { get; set; }
    }
}
