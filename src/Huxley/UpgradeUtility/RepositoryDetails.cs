/*
 * Holds a repository's name, location and version strings as settable properties. The constructor
 * sets all strings except Server and Instance to empty strings, sets Location to the default
 * instance, and sets the legacy flag to false.
 */
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    /// <summary>
    /// Implementation of the <see cref="IRepositoryDetails"/> interface
    /// </summary>
    public class RepositoryDetails : IRepositoryDetails
    {
        private const string DEFAULT_INSTANCE = @".\MYOBDATA";

        public RepositoryDetails()
        {
            MinorVersion = string.Empty;
            MajorVersion = string.Empty;
            Location = DEFAULT_INSTANCE;
            Name = string.Empty;
            IsLegacyRepository = false;
        }

        #region IRepositoryDetails Members

        public bool IsLegacyRepository { get; set; }

        public string Name { get; set; }
        
        /// <summary>
        /// The constructor does not set Server or Instance, so both stay null until a caller
        /// assigns them.
        /// </summary>
        public string Server { get; set; }

        public string Instance { get; set; }

        /// <summary>
        /// Database connection information
        /// </summary>
        public string Location { get; set; }

        public string MajorVersion { get; set; }

        public string MinorVersion { get; set; }
        #endregion
    }
}
