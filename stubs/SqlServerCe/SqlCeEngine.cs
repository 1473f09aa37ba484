// Stand-in for the SQL Server Compact engine over SQLite: creating a database, and the exception
// every refused statement raises (SQLite's message is carried over).
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine(string connectionString) : IDisposable
    {
        /// <summary>Creates the database file, with the stand-in's information_schema tables.</summary>
        public void CreateDatabase()
        {
            string path = SqlCeConnection.PathOf(connectionString);
            try
            {
                using (var connection = SqlCeConnection.OpenFile(path))
                using (var command = new SqliteCommand(Dialect.MetadataScript, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (SqliteException exception)
            {
                throw new SqlCeException(exception.Message, exception);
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
