// Stand-in for the SQL Server Compact engine over SQLite: the data reader. It holds the rows read
// when the command ran, already converted to the CLR types SQL Server Compact gives.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly string[] _names;
        private readonly Type[] _types;
        private readonly List<object[]> _rows;
        private readonly int _recordsAffected;
        private int _position = -1;
        private bool _closed;
        internal SqlCeConnection CloseConnection;

        internal SqlCeDataReader(string[] names, Type[] types, List<object[]> rows, int recordsAffected)
        {
            _names = names;
            _types = types;
            _rows = rows;
            _recordsAffected = recordsAffected;
        }

        private object[] Row => _position >= 0 && _position < _rows.Count ? _rows[_position] : throw new InvalidOperationException("No data exists for the row/column.");

        public override int FieldCount => _names.Length;

        public override bool HasRows => _rows.Count > 0;

        public override bool IsClosed => _closed;

        public override int RecordsAffected => _recordsAffected;

        public override int Depth => 0;

        public override object this[int ordinal] => GetValue(ordinal);

        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read() => _position < _rows.Count && ++_position < _rows.Count;

        public override bool NextResult() => false;

        public override void Close()
        {
            if (_closed)
                return;
            _closed = true;
            CloseConnection?.Close();
        }

        public override object GetValue(int ordinal) => Row[ordinal];

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(Row, values, count);
            return count;
        }

        public override bool IsDBNull(int ordinal) => Row[ordinal] is DBNull;

        public override string GetName(int ordinal) => _names[ordinal];

        public override int GetOrdinal(string name)
        {
            int i = Array.FindIndex(_names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                throw new IndexOutOfRangeException(name);
            return i;
        }

        public override Type GetFieldType(int ordinal) => _types[ordinal];

        public override string GetDataTypeName(int ordinal) => _types[ordinal].Name;

        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));

        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));

        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));

        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));

        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));

        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));

        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));

        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));

        public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);

        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);

        public override string GetString(int ordinal) => (string)GetValue(ordinal);

        public override char GetChar(int ordinal) => GetString(ordinal)[0];

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) =>
            Copy((byte[])GetValue(ordinal), dataOffset, buffer, bufferOffset, length);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) =>
            Copy(GetString(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);

        private static long Copy<T>(T[] source, long offset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
                return source.Length;
            int count = (int)Math.Max(0, Math.Min(length, source.Length - offset));
            Array.Copy(source, offset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override DataTable GetSchemaTable()
        {
            var schema = new DataTable("SchemaTable");
            schema.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            schema.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
            schema.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
            schema.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            schema.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
            schema.Columns.Add(SchemaTableColumn.IsKey, typeof(bool));
            schema.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool));
            for (int i = 0; i < FieldCount; i++)
                schema.Rows.Add(_names[i], i, -1, _types[i], true, false, false);
            return schema;
        }
    }
}
