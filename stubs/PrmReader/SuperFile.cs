// Stand-in for the legacy Premier file reader's super file: a Premier data file (.myo) in the
// stand-in format is an SQLite database with one table per Premier file and a FileVersion table.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace VALNEVIK.Huxley.MigrationTool.PrmReader
{
    public interface ISuperFile : IDisposable
    {
        FileVersion FileVersion { get; }
        void Open();
        void Close();
        bool IsFileOpened();
    }

    /// <summary>The version a Premier file was written by, and the country whose rules it follows.</summary>
    public sealed class FileVersion
    {
        public short MajorVersion { get; set; }
        public short MinorVersion { get; set; }
        public short ComplianceRegion { get; set; }
    }

    public sealed class CSuperFile : ISuperFile
    {
        readonly string _path;
        SqliteConnection _connection;

        CSuperFile(string path)
        {
            _path = path;
        }

        public static ISuperFile CreateSuperFile(string path)
        {
            return new CSuperFile(path);
        }

        public FileVersion FileVersion { get; private set; }

        /// <summary>Opens the file read-only; a file that is missing or not a Premier file throws ApplicationException.</summary>
        public void Open()
        {
            if (!File.Exists(_path))
            {
                throw new ApplicationException("Premier file not found: " + _path);
            }
            var connection = new SqliteConnection("Data Source=" + _path + ";Read Only=True;FailIfMissing=True");
            try
            {
                connection.Open();
                using (var command = new SqliteCommand("SELECT MajorVersion, MinorVersion, ComplianceRegion FROM FileVersion", connection))
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException("Premier file has no version: " + _path);
                    }
                    FileVersion = new FileVersion
                    {
                        MajorVersion = Convert.ToInt16(reader.GetValue(0)),
                        MinorVersion = Convert.ToInt16(reader.GetValue(1)),
                        ComplianceRegion = Convert.ToInt16(reader.GetValue(2))
                    };
                }
            }
            catch (Exception ex)
            {
                connection.Dispose();
                if (ex is ApplicationException)
                {
                    throw;
                }
                throw new ApplicationException("Cannot open Premier file " + _path + ": " + ex.Message, ex);
            }
            _connection = connection;
        }

        public void Close()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        public bool IsFileOpened()
        {
            return _connection != null;
        }

        public void Dispose()
        {
            Close();
        }

        internal SqliteConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    throw new ApplicationException("Premier file is not open: " + _path);
                }
                return _connection;
            }
        }
    }
}
