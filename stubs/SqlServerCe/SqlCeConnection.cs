// Stand-in for the SQL Server Compact engine over SQLite: the connection.
// The database is the SQLite file named by "Data Source"; other keys (Max Database Size,
// Persist Security Info, Password, ...) are ignored. SET IDENTITY_INSERT and @@IDENTITY are kept
// per connection object, also across Close and Open.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        internal HashSet<string> IdentityInsert { get; } = new(StringComparer.OrdinalIgnoreCase);

        internal SqliteConnection Inner { get; private set; }

        internal string FullPath { get; private set; }

        internal object LastIdentity { get; set; }

        static SqlCeConnection()
        {
            foreach (var function in new[] { typeof(CeDate), typeof(CeDatePart), typeof(CeDateAdd), typeof(CeNewId) })
            {
                SqliteFunction.RegisterFunction(function);
            }
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database => DataSource;

        public override string DataSource => PathOf(ConnectionString);

        /// <summary>
        /// Reports the SQLite library version, not a SQL Server Compact engine version.
        /// </summary>
        public override string ServerVersion => SqliteConnection.SQLiteVersion;

        public override ConnectionState State => Inner == null ? ConnectionState.Closed : ConnectionState.Open;

        internal static string PathOf(string connectionString) =>
            new DbConnectionStringBuilder { ConnectionString = connectionString }.TryGetValue("Data Source", out object path) ? (string)path : "";

        /// <summary>Opens the SQLite file in WAL mode, so a reading connection does not block a writing one.</summary>
        internal static SqliteConnection OpenFile(string path)
        {
            var connection = new SqliteConnection(new DbConnectionStringBuilder { { "Data Source", path }, { "Journal Mode", "WAL" }, { "Synchronous", "Normal" } }.ConnectionString);
            connection.Open();
            return connection;
        }

        public override void Open()
        {
            string path = DataSource;
            if (!File.Exists(path))
            {
                throw new SqlCeException($"The database file cannot be found. Check the path to the database. [ Data Source = {path} ]");
            }
            FullPath = Path.GetFullPath(path);
            try
            {
                Inner = OpenFile(path);
            }
            catch (SqliteException exception)
            {
                throw new SqlCeException(exception.Message, exception);
            }
        }

        public override void Close()
        {
            Inner?.Dispose();
            Inner = null;
        }

        /// <summary>
        /// Transactions are refused with NotSupportedException, while SQL Server Compact supports
        /// BeginTransaction, so work that needs one cannot run against this stub.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();

        public new SqlCeCommand CreateCommand() => new SqlCeCommand { Connection = this };

        protected override DbCommand CreateDbCommand() => CreateCommand();

        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }
    }
}
