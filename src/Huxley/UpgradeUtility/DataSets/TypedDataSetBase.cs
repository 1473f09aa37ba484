using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reflection;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    /// <summary>
    /// Base of the typed tables of the DataSets: the columns are declared once, as name and type
    /// pairs, and the rows are created as <typeparamref name="TRow"/>.
    /// </summary>
    public abstract class TypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        protected TypedTable(string tableName, string primaryKey, params object[] columns)
        {
            TableName = tableName;
            for (var i = 0; i < columns.Length; i += 2)
            {
                Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }

            if (primaryKey != null)
            {
                PrimaryKey = primaryKey.Split(',').Select(name => Columns[name]).ToArray();
            }
        }

        public TRow this[int index] => (TRow)Rows[index];

        /// <summary>
        /// Makes a database identity column number new rows -1, -2, ... as generated tables do, so
        /// rows added before the database gives them their value still have a key.
        /// </summary>
        protected void Identity(string column)
        {
            var identity = Columns[column];
            identity.AutoIncrement = true;
            identity.AutoIncrementSeed = -1;
            identity.AutoIncrementStep = -1;
        }

        protected TRow NewTypedRow() => (TRow)NewRow();

        protected TRow FindTypedRow(params object[] keys) => (TRow)Rows.Find(keys);

        protected override Type GetRowType() => typeof(TRow);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) =>
            (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
    }

    /// <summary>Base of the typed rows: typed reads that fail on DBNull as generated rows do.</summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder)
        {
        }

        protected T Get<T>(string column)
        {
            var value = this[column];
            if (value is DBNull)
            {
                if (default(T) == null)
                {
                    return default(T);
                }

                throw new StrongTypingException($"The value for column '{column}' in table '{Table.TableName}' is DBNull.", null);
            }

            return (T)value;
        }

        protected void Set(string column, object value) => this[column] = value ?? DBNull.Value;
    }

    /// <summary>
    /// Base of the table adapters: the SQL Server Compact plumbing that a generated table adapter
    /// holds. The adapter reads and writes the database table named as its typed table; its Insert
    /// takes the values of the insert columns (by default every column of the typed table) in that
    /// order, and Update writes the changed rows of a typed table by its primary key.
    /// </summary>
    public abstract class TableAdapterBase<TTable> : Component where TTable : DataTable, new()
    {
        private readonly string[] _insertColumns;
        private readonly string[] _keyColumns;

        protected TableAdapterBase(string insertColumns = null)
        {
            var table = new TTable();
            Adapter = new SqlCeDataAdapter();
            Adapter.TableMappings.Add("Table", table.TableName);
            _keyColumns = table.PrimaryKey.Select(c => c.ColumnName).ToArray();
            _insertColumns = insertColumns?.Split(',') ?? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
        }

        public SqlCeDataAdapter Adapter { get; }

        public SqlCeConnection Connection { get; set; }

        public bool ClearBeforeFill { get; set; } = true;

        protected string TableName => Adapter.TableMappings[0].DataSetTable;

        public virtual int Fill(TTable dataTable) => FillBy(dataTable, "SELECT * FROM [" + TableName + "]");

        public virtual TTable GetData() => GetDataBy("SELECT * FROM [" + TableName + "]");

        public virtual int Update(TTable dataTable) => Update(dataTable.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted));

        public virtual int Update(DataSet dataSet) => Update((TTable)dataSet.Tables[TableName]);

        public virtual int Update(DataRow dataRow) => Update(new[] { dataRow });

        public virtual int Update(DataRow[] dataRows)
        {
            if (dataRows.Length == 0)
            {
                return 0;
            }

            var setColumns = _insertColumns.Except(_keyColumns).ToArray();
            Adapter.InsertCommand = RowCommand("INSERT INTO [" + TableName + "] (" + string.Join(", ", _insertColumns.Select(c => "[" + c + "]")) + ") VALUES (" +
                string.Join(", ", _insertColumns.Select(c => "@" + c)) + ")", _insertColumns, new string[0]);
            Adapter.UpdateCommand = RowCommand("UPDATE [" + TableName + "] SET " + string.Join(", ", setColumns.Select(c => "[" + c + "] = @" + c)) + KeyFilter(), setColumns, _keyColumns);
            Adapter.DeleteCommand = RowCommand("DELETE FROM [" + TableName + "]" + KeyFilter(), new string[0], _keyColumns);
            return Run(() => Adapter.Update(dataRows));
        }

        /// <summary>Inserts one row; the values follow the adapter's insert columns.</summary>
        protected int InsertRow(params object[] values) =>
            Execute("INSERT INTO [" + TableName + "] (" + string.Join(", ", _insertColumns.Select(c => "[" + c + "]")) + ") VALUES (" +
                string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);

        /// <summary>Inserts one row and returns the identity value the database gave it.</summary>
        protected int InsertIdentity(params object[] values) => Run(() =>
        {
            InsertRow(values);
            return Convert.ToInt32(Scalar("SELECT @@IDENTITY"));
        });

        /// <summary>Fills the table with the rows of a query; the query's values are @p0, @p1, ...</summary>
        protected int FillBy(TTable dataTable, string query, params object[] values)
        {
            if (ClearBeforeFill)
            {
                dataTable.Clear();
            }

            Adapter.SelectCommand = Command(query, values);
            return Run(() => Adapter.Fill(dataTable));
        }

        protected TTable GetDataBy(string query, params object[] values)
        {
            var dataTable = new TTable();
            FillBy(dataTable, query, values);
            return dataTable;
        }

        protected int Execute(string query, params object[] values) => Run(() => Command(query, values).ExecuteNonQuery());

        protected object Scalar(string query, params object[] values) => Run(() => Command(query, values).ExecuteScalar());

        private string KeyFilter() => " WHERE " + string.Join(" AND ", _keyColumns.Select(c => "[" + c + "] = @Original_" + c));

        private SqlCeCommand Command(string query, object[] values)
        {
            var command = new SqlCeCommand(query, Connection);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }

            return command;
        }

        private SqlCeCommand RowCommand(string query, string[] currentColumns, string[] originalColumns)
        {
            var command = new SqlCeCommand(query, Connection);
            foreach (var column in currentColumns)
            {
                command.Parameters.Add(new SqlCeParameter { ParameterName = "@" + column, SourceColumn = column });
            }

            foreach (var column in originalColumns)
            {
                command.Parameters.Add(new SqlCeParameter { ParameterName = "@Original_" + column, SourceColumn = column, SourceVersion = DataRowVersion.Original });
            }

            return command;
        }

        /// <summary>Opens the connection for the call when it is closed, and closes it again after.</summary>
        private T Run<T>(Func<T> action)
        {
            var wasClosed = Connection.State == ConnectionState.Closed;
            if (wasClosed)
            {
                Connection.Open();
            }

            try
            {
                return action();
            }
            finally
            {
                if (wasClosed)
                {
                    Connection.Close();
                }
            }
        }
    }
}
