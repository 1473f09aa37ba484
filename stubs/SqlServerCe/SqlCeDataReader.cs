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
        private int _position = -1;
        private bool _closed;

        internal SqlCeDataReader(string[] names, Type[] types, List<object[]> rows, int recordsAffected)
        {
            _names = names;
            _types = types;
            _rows = rows;
            RecordsAffected = recordsAffected;
        }

        /// <summary>The result of a statement that returns no rows.</summary>
        internal SqlCeDataReader(int recordsAffected)
            : this(new string[0], new Type[0], new List<object[]>(), recordsAffected)
        {
        }

        public override int RecordsAffected { get; }

        public override int FieldCount => _names.Length;

        public override bool HasRows => _rows.Count > 0;

        public override bool IsClosed => _closed;

        public override int Depth => 0;

        /// <summary>The first column of the first row, or null; what ExecuteScalar returns.</summary>
        internal object FirstValue => FieldCount > 0 && HasRows ? _rows[0][0] : null;

        public override object this[int ordinal] => GetValue(ordinal);

        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read() => _position < _rows.Count && ++_position < _rows.Count;

        public override bool NextResult() => false;

        public override void Close() => _closed = true;

        public override object GetValue(int ordinal) => _rows[_position][ordinal];

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(_rows[_position], values, count);
            return count;
        }

        public override bool IsDBNull(int ordinal) => GetValue(ordinal) is DBNull;

        public override string GetName(int ordinal) => _names[ordinal];

        /// <summary>
        /// An unknown name gives -1 here, where SQL Server Compact throws IndexOutOfRangeException;
        /// the string indexer still throws, because GetValue then indexes the row at -1.
        /// </summary>
        public override int GetOrdinal(string name) => Array.FindIndex(_names, candidate => string.Equals(candidate, name, StringComparison.OrdinalIgnoreCase));

        public override Type GetFieldType(int ordinal) => _types[ordinal];

        public override string GetDataTypeName(int ordinal) => _types[ordinal].Name;

        public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);

        public override byte GetByte(int ordinal) => (byte)GetValue(ordinal);

        public override short GetInt16(int ordinal) => (short)GetValue(ordinal);

        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));

        public override long GetInt64(int ordinal) => (long)GetValue(ordinal);

        public override float GetFloat(int ordinal) => (float)GetValue(ordinal);

        public override double GetDouble(int ordinal) => (double)GetValue(ordinal);

        public override decimal GetDecimal(int ordinal) => (decimal)GetValue(ordinal);

        public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);

        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);

        public override string GetString(int ordinal) => (string)GetValue(ordinal);

        public override char GetChar(int ordinal) => GetString(ordinal)[0];

        /// <summary>
        /// GetBytes and GetChars throw NotSupportedException, while SQL Server Compact reads binary
        /// and text values in chunks through them.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => throw new NotSupportedException();

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => throw new NotSupportedException();

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        /// <summary>
        /// No schema table is built, while SQL Server Compact returns one that describes each
        /// column.
        /// </summary>
        public override DataTable GetSchemaTable() => throw new NotSupportedException();
    }
}
