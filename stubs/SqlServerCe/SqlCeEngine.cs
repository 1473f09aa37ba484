// Stand-in for the SQL Server Compact engine over SQLite: creating a database, and the exception
// every refused statement raises (SQLite's message is carried over).
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>Creates the empty database file, with the stand-in's information_schema tables.</summary>
        public void CreateDatabase()
        {
            string path = SqlCeConnection.PathOf(_connectionString);
            if (File.Exists(path))
                throw new SqlCeException($"The database file already exists. [ Data Source = {path} ]");
            try
            {
                using (var c = SqlCeConnection.OpenFile(path))
                using (var cmd = new SqliteCommand(Dialect.MetadataScript, c))
                    cmd.ExecuteNonQuery();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
            Dialect.Invalidate(Path.GetFullPath(path));
        }

        public void Dispose()
        {
        }
    }

    [Serializable]
    public sealed class SqlCeException : DbException
    {
        internal SqlCeException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
