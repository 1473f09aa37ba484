// Stand-in for the SQL Server Compact engine over SQLite: the connection and its transaction.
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
        private string _connectionString = "";
        internal SqliteConnection Inner;
        internal string FullPath;
        internal readonly HashSet<string> IdentityInsert = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal object LastIdentity;

        static SqlCeConnection()
        {
            foreach (var f in new[] { typeof(CeDate), typeof(CeDatePart), typeof(CeDateAdd), typeof(CeNewId) })
                SqliteFunction.RegisterFunction(f);
        }

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value ?? ""; }
        }

        public override string Database => DataSource;

        public override string DataSource => PathOf(_connectionString);

        public override string ServerVersion => SqliteConnection.SQLiteVersion;

        public override ConnectionState State => Inner == null ? ConnectionState.Closed : ConnectionState.Open;

        internal static string PathOf(string connectionString)
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
            return b.TryGetValue("Data Source", out object v) ? (string)v : "";
        }

        /// <summary>Opens the SQLite file in WAL mode, so a reading connection does not block a writing one.</summary>
        internal static SqliteConnection OpenFile(string path)
        {
            var c = new SqliteConnection(new DbConnectionStringBuilder { { "Data Source", path }, { "Journal Mode", "WAL" }, { "Synchronous", "Normal" } }.ConnectionString);
            c.Open();
            return c;
        }

        public override void Open()
        {
            if (Inner != null)
                throw new InvalidOperationException("The connection is already open.");
            string path = DataSource;
            if (!File.Exists(path))
                throw new SqlCeException($"The database file cannot be found. Check the path to the database. [ Data Source = {path} ]");
            FullPath = Path.GetFullPath(path);
            try
            {
                Inner = OpenFile(path);
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        public override void Close()
        {
            if (Inner == null)
                return;
            Inner.Dispose();
            Inner = null;
        }

        public new SqlCeTransaction BeginTransaction() => new SqlCeTransaction(this, IsolationLevel.ReadCommitted);

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => new SqlCeTransaction(this, isolationLevel);

        public new SqlCeCommand CreateCommand() => new SqlCeCommand { Connection = this };

        protected override DbCommand CreateDbCommand() => CreateCommand();

        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection _connection;
        private readonly IsolationLevel _isolationLevel;
        internal readonly SqliteTransaction Inner;

        internal SqlCeTransaction(SqlCeConnection connection, IsolationLevel isolationLevel)
        {
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
            _connection = connection;
            _isolationLevel = isolationLevel;
            Inner = connection.Inner.BeginTransaction();
        }

        public override IsolationLevel IsolationLevel => _isolationLevel;

        protected override DbConnection DbConnection => _connection;

        public override void Commit() => Inner.Commit();

        public override void Rollback() => Inner.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
