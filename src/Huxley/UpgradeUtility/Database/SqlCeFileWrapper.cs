using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace AR.Common.Database
{
    /// <summary>
    /// One SQL Server Compact database file: creates and deletes it and runs scripts against it.
    /// </summary>
    public class SqlCeFileWrapper
    {
        private static readonly Regex GoLine = new Regex(@"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        private readonly string _fileName;

        public SqlCeFileWrapper(string fileName)
        {
            _fileName = fileName;
        }

        public static string GetConnectionString(string fileName)
        {
            return "Data Source=" + fileName;
        }

        /// <summary>
        /// Creates an empty database file, replacing any file of that name.
        /// </summary>
        public void CreateDatabase()
        {
            DeleteDatabase();
            new SqlCeEngine(GetConnectionString(_fileName)).CreateDatabase();
        }

        public void DeleteDatabase()
        {
            if (File.Exists(_fileName))
            {
                File.Delete(_fileName);
            }
        }

        /// <summary>
        /// Runs each script in order, one command per batch; batches are separated by lines that
        /// hold only GO, and batches holding nothing but comments are skipped.
        /// </summary>
        public void ExecuteScripts(IEnumerable<string> scripts)
        {
            using (var connection = new SqlCeConnection(GetConnectionString(_fileName)))
            {
                connection.Open();
                foreach (var batch in scripts.SelectMany(script => GoLine.Split(script)).Where(HasStatement))
                {
                    using (var command = new SqlCeCommand(batch, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the product version and feature set mask in the DbVersionInfo row, adding the
        /// row when there is none.
        /// </summary>
        public void SetProductVersionAndFeatureSetMask(Version productVersion, int featureSetMask)
        {
            using (var connection = new SqlCeConnection(GetConnectionString(_fileName)))
            {
                connection.Open();
                using (var command = new SqlCeCommand("UPDATE DbVersionInfo SET ProductVersion = @ProductVersion, FeatureSetMask = @FeatureSetMask", connection))
                {
                    command.Parameters.AddWithValue("@ProductVersion", productVersion.ToString());
                    command.Parameters.AddWithValue("@FeatureSetMask", featureSetMask);
                    if (command.ExecuteNonQuery() == 0)
                    {
                        command.CommandText = "INSERT INTO DbVersionInfo (ProductVersion, FeatureSetMask) VALUES (@ProductVersion, @FeatureSetMask)";
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private static bool HasStatement(string batch)
        {
            return batch.Split('\n').Any(line => line.Trim().Length > 0 && !line.Trim().StartsWith("--"));
        }
    }
}
