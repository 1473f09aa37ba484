using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VALNEVIK.Huxley.DataAccessLayer.Utilities
{
    /// <summary>
    /// Reads the text resources embedded in this assembly under their file names (Scripts/*.sql,
    /// Scripts/Currency.xml).
    /// </summary>
    public static class DbScriptsUtil
    {
        /// <summary>
        /// The text of each named script, in order; a name is given without ".sql".
        /// </summary>
        public static IEnumerable<string> GetSqlScripts(IEnumerable<string> scriptNames)
        {
            return scriptNames.Select(name => GetEmbeddedResource(name + ".sql")).ToList();
        }

        /// <summary>
        /// The resource's text, or null when there is no such resource.
        /// </summary>
        public static string GetEmbeddedResource(string name)
        {
            using (var stream = typeof(DbScriptsUtil).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
