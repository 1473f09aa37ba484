// Stand-in for the SQL Server Compact engine over SQLite: the command. The text is translated
// by Dialect; results are read in full when the command runs.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
            : this(commandText)
        {
            Connection = connection;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
            : this(commandText, connection)
        {
            Transaction = transaction;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new SqlCeConnection Connection { get; set; }

        public new SqlCeParameterCollection Parameters => _parameters;

        public new SqlCeTransaction Transaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => _parameters;

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (SqlCeTransaction)value; }
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new SqlCeParameter();

        public new SqlCeDataReader ExecuteReader() => Run(CommandBehavior.Default);

        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior) => Run(behavior);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Run(behavior);

        public override int ExecuteNonQuery()
        {
            using (var reader = Run(CommandBehavior.Default))
                return reader.RecordsAffected;
        }

        public override object ExecuteScalar()
        {
            using (var reader = Run(CommandBehavior.Default))
                return reader.FieldCount > 0 && reader.Read() ? reader.GetValue(0) : null;
        }

        private SqlCeDataReader Run(CommandBehavior behavior)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection; its state is Closed.");
            string text = CommandType == CommandType.TableDirect ? "SELECT * FROM " + Dialect.Q(CommandText) : CommandText;
            SqlCeDataReader reader = null;
            foreach (var statement in Dialect.Split(text))
                reader = new Dialect(Connection, Transaction, statement).Execute(_parameters);
            if (reader == null)
                throw new InvalidOperationException("The command text was not set.");
            if ((behavior & CommandBehavior.CloseConnection) != 0)
                reader.CloseConnection = Connection;
            return reader;
        }
    }
}
