using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using VALNEVIK.Huxley.UpgradeUtility;

namespace UpgradeUtility.Tests
{
    /// <summary>
    /// Builds the sample Premier company (examples/Migrate/Sample/*.sql) as a fresh .myo file of the
    /// Premier file stand-in format in a new temp folder.
    /// </summary>
    internal static class SampleCompany
    {
        /// <param name="older">Also apply Variants/Older.sql: a version 6.0 file.</param>
        /// <param name="foreignCurrency">Also apply Variants/ForeignCurrency.sql: currencies and foreign-currency transactions.</param>
        /// <returns>The full path of the new .myo file.</returns>
        public static string Create(bool older = false, bool foreignCurrency = false)
        {
            var sample = FindSampleFolder();
            var scripts = Directory.GetFiles(sample, "*.sql").OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (older)
            {
                scripts.Add(Path.Combine(sample, "Variants", "Older.sql"));
            }
            if (foreignCurrency)
            {
                scripts.Add(Path.Combine(sample, "Variants", "ForeignCurrency.sql"));
            }

            var folder = Path.Combine(Path.GetTempPath(), "SampleCompany-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "Sample.myo");
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                foreach (var script in scripts)
                {
                    using (var command = new SqliteCommand(File.ReadAllText(script), connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            return path;
        }

        /// <summary>The Premier file as the host names it for the library.</summary>
        public static RepositoryDetails Source(string path)
        {
            return new RepositoryDetails { IsLegacyRepository = true, Location = Path.GetDirectoryName(path), Name = Path.GetFileName(path) };
        }

        /// <summary>Runs SQL on a built .myo (to vary the sample); returns the first value it selects.</summary>
        public static object Execute(string path, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + path))
            using (var command = new SqliteCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        static string FindSampleFolder()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var sample = Path.Combine(dir.FullName, "examples", "Migrate", "Sample");
                if (Directory.Exists(sample))
                {
                    return sample;
                }
            }
            throw new DirectoryNotFoundException("examples/Migrate/Sample not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
