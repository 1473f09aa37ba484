// Stand-in for the SQL Server Compact engine over SQLite: the command. The text, one statement, is
// translated by Dialect; results are read in full when the command runs.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new SqlCeConnection Connection { get; set; }

        public new SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        protected override DbConnection DbConnection
        {
            get => Connection;
            set => Connection = (SqlCeConnection)value;
        }

        protected override DbParameterCollection DbParameterCollection => Parameters;

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new SqlCeParameter();

        public new SqlCeDataReader ExecuteReader() => Run();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Run();

        public override int ExecuteNonQuery() => Run().RecordsAffected;

        public override object ExecuteScalar() => Run().FirstValue;

        /// <summary>
        /// Neither CommandType nor a CommandBehavior is looked at: the text always runs as SQL, and
        /// closing a reader opened with CommandBehavior.CloseConnection leaves the connection open,
        /// where SQL Server Compact closes it.
        /// </summary>
        private SqlCeDataReader Run()
        {
            if (Connection?.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The command needs an open connection; its state is Closed.");
            }
            return new Dialect(Connection, Dialect.Tokenize(CommandText)).Execute(Parameters);
        }
    }
}
