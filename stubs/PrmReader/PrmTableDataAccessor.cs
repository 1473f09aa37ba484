// Stand-in for the legacy Premier file reader's table access: reads the rows of one Premier file
// (an SQLite table of the stand-in format), optionally only the records of one record type.
using System;
using System.Collections.Generic;
using System.Linq;
using Huxley.VersionIndependent.PrmReader;
using Huxley.VersionIndependent.PrmReader.Tables;
using Mono.Data.Sqlite;

namespace VALNEVIK.Huxley.MigrationTool.PrmReader
{
    public sealed class PrmTableDataAccessor : IDisposable
    {
        public const string REC_ID = "recordID";
        public const string REC_TYPE = "recordType";

        readonly string _tableName;
        readonly CSuperFile _superFile;
        readonly short? _recordType;
        List<PrmDataRow> _rows;

        public PrmTableDataAccessor(eFileID fileId, ISuperFile superFile)
            : this(fileId, superFile, null)
        {
        }

        public PrmTableDataAccessor(eFileID fileId, ISuperFile superFile, short recordType)
            : this(fileId, superFile, (short?)recordType)
        {
        }

        public PrmTableDataAccessor(eFileID fileId, ISuperFile superFile, DataFileTable table)
            : this(fileId, superFile, (short?)table)
        {
        }

        PrmTableDataAccessor(eFileID fileId, ISuperFile superFile, short? recordType)
        {
            _tableName = PrmTables.TableName(fileId);
            _superFile = (CSuperFile)superFile;
            _recordType = recordType;
        }

        public FileVersion DataFileVersion => _superFile.FileVersion;

        /// <summary>The records in file order; read from the file on first use.</summary>
        public IEnumerable<PrmDataRow> DataRows => _rows ?? (_rows = ReadRows());

        public int GetRecordCount()
        {
            return _rows?.Count ?? Convert.ToInt32(Query("SELECT COUNT(*)", "", command => command.ExecuteScalar()));
        }

        public void Dispose()
        {
            _rows = null;
        }

        List<PrmDataRow> ReadRows()
        {
            // Each column is read as +"name", an expression without a declared type, so the value
            // comes as stored and PrmFieldTypes converts it to the column's declared type.
            var names = new List<string>();
            var types = new List<string>();
            using (var command = new SqliteCommand("PRAGMA table_info([" + _tableName + "])", _superFile.Connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    names.Add((string)reader["name"]);
                    types.Add((string)reader["type"]);
                }
            }
            if (names.Count == 0)
            {
                throw new ApplicationException("Premier file " + _tableName + " is missing");
            }
            var fields = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < names.Count; i++)
            {
                fields.Add(names[i], i);
            }

            return Query("SELECT " + string.Join(", ", names.Select(n => "+\"" + n + "\" AS \"" + n + "\"")), " ORDER BY rowid", command =>
            {
                var rows = new List<PrmDataRow>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var values = new object[names.Count];
                        for (var i = 0; i < values.Length; i++)
                        {
                            values[i] = PrmFieldTypes.ToField(reader.GetValue(i), types[i]);
                        }
                        rows.Add(new PrmDataRow(_tableName, fields, values));
                    }
                }
                return rows;
            });
        }

        T Query<T>(string select, string order, Func<SqliteCommand, T> run)
        {
            using (var command = new SqliteCommand(select + " FROM [" + _tableName + "]", _superFile.Connection))
            {
                if (_recordType.HasValue)
                {
                    command.CommandText += " WHERE " + REC_TYPE + " = @recordType";
                    command.Parameters.AddWithValue("@recordType", _recordType.Value);
                }
                command.CommandText += order;
                try
                {
                    return run(command);
                }
                catch (SqliteException ex)
                {
                    throw new ApplicationException("Cannot read Premier file " + _tableName + ": " + ex.Message, ex);
                }
            }
        }
    }

    /// <summary>One record of a Premier file: its fields by name.</summary>
    public sealed class PrmDataRow
    {
        readonly string _tableName;
        readonly IDictionary<string, int> _fields;
        readonly object[] _values;

        internal PrmDataRow(string tableName, IDictionary<string, int> fields, object[] values)
        {
            _tableName = tableName;
            _fields = fields;
            _values = values;
        }

        /// <summary>The field's value as its CLR type, or null for a NULL field.</summary>
        public object this[string fieldName] => _values[IndexOf(fieldName)];

        /// <summary>The field's value holder: setting its Data changes what this row reads for the field.</summary>
        public PrmColumnData GetColumnData(string fieldName) => new PrmColumnData(_values, IndexOf(fieldName));

        int IndexOf(string fieldName)
        {
            int index;
            if (!_fields.TryGetValue(fieldName, out index))
            {
                throw new ArgumentException("Premier file " + _tableName + " has no field " + fieldName, nameof(fieldName));
            }
            return index;
        }
    }

    /// <summary>One field of a record read from a Premier file.</summary>
    public sealed class PrmColumnData
    {
        readonly object[] _values;
        readonly int _index;

        internal PrmColumnData(object[] values, int index)
        {
            _values = values;
            _index = index;
        }

        public object Data
        {
            get => _values[_index];
            set => _values[_index] = value;
        }
    }
}
