// Stand-in for the SQL Server Compact engine over SQLite: parameters. A name is matched with or
// without its "@"; the value is stored as SqlDbType says when it is set, otherwise by its own type.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameter : DbParameter
    {
        private static readonly (SqlDbType Sql, DbType Db)[] Types =
        {
            (SqlDbType.NVarChar, DbType.String), (SqlDbType.Int, DbType.Int32), (SqlDbType.SmallInt, DbType.Int16),
            (SqlDbType.TinyInt, DbType.Byte), (SqlDbType.BigInt, DbType.Int64), (SqlDbType.Bit, DbType.Boolean),
            (SqlDbType.Decimal, DbType.Decimal), (SqlDbType.Money, DbType.Currency), (SqlDbType.Float, DbType.Double),
            (SqlDbType.Real, DbType.Single), (SqlDbType.DateTime, DbType.DateTime), (SqlDbType.UniqueIdentifier, DbType.Guid),
            (SqlDbType.VarBinary, DbType.Binary), (SqlDbType.Image, DbType.Binary), (SqlDbType.NChar, DbType.StringFixedLength),
            (SqlDbType.NText, DbType.String), (SqlDbType.Timestamp, DbType.Binary)
        };

        private SqlDbType? _sqlDbType;

        public SqlCeParameter()
        {
        }

        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size)
            : this(parameterName, dbType)
        {
            Size = size;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size, string sourceColumn)
            : this(parameterName, dbType, size)
        {
            SourceColumn = sourceColumn;
        }

        public SqlDbType SqlDbType
        {
            get { return _sqlDbType ?? Guess(Value); }
            set { _sqlDbType = value; }
        }

        public override DbType DbType
        {
            get { return Array.Find(Types, x => x.Sql == SqlDbType).Db; }
            set { _sqlDbType = Array.Find(Types, x => x.Db == value).Sql; }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; } = "";

        public override int Size { get; set; }

        public override string SourceColumn { get; set; } = "";

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value { get; set; }

        public override void ResetDbType() => _sqlDbType = null;

        /// <summary>The SQL type name when the type or a value is set, else null.</summary>
        internal string TypeName => _sqlDbType != null || (Value != null && !(Value is DBNull)) ? SqlDbType.ToString().ToLowerInvariant() : null;

        internal object StoreValue() =>
            Values.ToStore(_sqlDbType == null ? Value : Values.Coerce(Value, Values.Clr(_sqlDbType.Value.ToString())));

        private static SqlDbType Guess(object v)
        {
            switch (v)
            {
                case bool _: return SqlDbType.Bit;
                case byte _: return SqlDbType.TinyInt;
                case short _: return SqlDbType.SmallInt;
                case int _: return SqlDbType.Int;
                case long _: return SqlDbType.BigInt;
                case decimal _: return SqlDbType.Decimal;
                case double _: return SqlDbType.Float;
                case float _: return SqlDbType.Real;
                case DateTime _: return SqlDbType.DateTime;
                case Guid _: return SqlDbType.UniqueIdentifier;
                case byte[] _: return SqlDbType.VarBinary;
                default: return SqlDbType.NVarChar;
            }
        }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> _items = new List<SqlCeParameter>();

        internal SqlCeParameterCollection()
        {
        }

        public SqlCeParameter Add(SqlCeParameter value)
        {
            _items.Add(value);
            return value;
        }

        public SqlCeParameter Add(string parameterName, SqlDbType type) => Add(new SqlCeParameter(parameterName, type));

        public SqlCeParameter Add(string parameterName, SqlDbType type, int size) => Add(new SqlCeParameter(parameterName, type, size));

        public SqlCeParameter Add(string parameterName, SqlDbType type, int size, string sourceColumn) =>
            Add(new SqlCeParameter(parameterName, type, size, sourceColumn));

        public SqlCeParameter AddWithValue(string parameterName, object value) => Add(new SqlCeParameter(parameterName, value));

        public override int Add(object value)
        {
            Add((SqlCeParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (SqlCeParameter p in values)
                Add(p);
        }

        public override int Count => _items.Count;

        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public override void Clear() => _items.Clear();

        public override bool Contains(object value) => _items.Contains(value as SqlCeParameter);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => _items.GetEnumerator();

        public override int IndexOf(object value) => _items.IndexOf(value as SqlCeParameter);

        public override int IndexOf(string parameterName) =>
            _items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => _items.Insert(index, (SqlCeParameter)value);

        public override void Remove(object value) => _items.Remove((SqlCeParameter)value);

        public override void RemoveAt(int index) => _items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => _items.RemoveAt(Position(parameterName));

        protected override DbParameter GetParameter(int index) => _items[index];

        protected override DbParameter GetParameter(string parameterName) => _items[Position(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => _items[index] = (SqlCeParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => _items[Position(parameterName)] = (SqlCeParameter)value;

        private int Position(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0)
                throw new IndexOutOfRangeException($"The parameter {parameterName} is not in the collection.");
            return i;
        }
    }
}
