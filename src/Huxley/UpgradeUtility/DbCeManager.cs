using System;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Security.Principal;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.Properties;
using VALNEVIK.Huxley.DataAccessLayer.Utilities;
using VALNEVIK.Huxley.API;
using AR.Common.Database;
using VALNEVIK.Huxley.UpgradeUtility;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    class DbCeManager
    {
        /// <summary>
        /// Limits GetUniqueDbName to suffixes _01 through _100.
        /// </summary>
        private const int MaxDBNameTries = 100;
        public delegate void StatusHandler(int stepItemNumber);
        public event StatusHandler OnStatusUpdateEvent;

        /// <summary>
        /// Must equal the number of OnStatusUpdateEvent calls that CreateDatabase makes.
        /// </summary>
        public const int NumberOfCreationSteps = 4;
        private readonly SqlCeFileWrapper _sqlCeWrapper;
        private readonly Version _productVersion;
        private readonly int _featureSetMask;

        /// <summary>
        /// Constructor that sets the product version and feature set mask of the new database
        /// </summary>
        /// <param name="repositoryDetails">i.e. both Sql server and local db file info</param>
        /// <param name="overwriteExistingDb">True to overwrite the existing database, False to use another name if database exists</param>
        /// <param name="productVersion">The new database product version</param>
        /// <param name="featureSetMask">The new database feature set mask</param>
        public DbCeManager(IRepositoryDetails repositoryDetails, 
            bool overwriteExistingDb, 
            Version productVersion, 
            int featureSetMask)
        {
            // The path is built after the name is made unique, so the wrapper uses the
            // same name as repositoryDetails.Name.
            if (!overwriteExistingDb)
            {
                repositoryDetails.Name = GetUniqueDbName(repositoryDetails.Location, repositoryDetails.Name);
            }
            string fullFilePathAndName = Path.Combine(repositoryDetails.Location, repositoryDetails.Name + ".myox");

            _sqlCeWrapper = new SqlCeFileWrapper(fullFilePathAndName);
            _productVersion = productVersion;
            _featureSetMask = featureSetMask;
        }

        public DbCeManager(IRepositoryDetails repositoryDetails)
            : this(repositoryDetails, true, new Version(0, 0), 0)
        {
            // Empty .. Callers should ensure that Product version and Feature set mask have a valid value.
        }


        public void CreateDatabase()
        {
            // Version(0,0) is the marker the short constructor passes, so a database cannot be
            // created without a real version.
            if (_productVersion == new Version(0, 0))
            {
                throw new NotSupportedException("Creation of database only allowed with a valid Product Version number");
            }
            int stepCount = 0;
            if (OnStatusUpdateEvent != null)
                OnStatusUpdateEvent(++stepCount); //Title Of Task: Creating Data Store (Database)
            try
            {
                _sqlCeWrapper.CreateDatabase();
            }
            catch (IOException exception)
            {
                var message = exception.Message;
                // Matches on the English message text; a localized OS message is not recognised
                // and is rethrown unchanged.
                if (message.Contains("The process cannot access the file") && message.Contains("because it is being used by another process"))
                    throw new HuxleyUpgraderException(ExceptionCodes.LiveCorporateProcessFound, message);
                throw;
            }

            if (OnStatusUpdateEvent != null)
                OnStatusUpdateEvent(++stepCount); // Task: Creating Tables, Columns and Constraints
            // Tables must exist before the version and feature mask are stored.
            CreateSchema();

            if (OnStatusUpdateEvent != null)
                OnStatusUpdateEvent(++stepCount); //Task: Set product version and feature set mask
            _sqlCeWrapper.SetProductVersionAndFeatureSetMask(_productVersion, _featureSetMask);
            
            if (OnStatusUpdateEvent != null)
                OnStatusUpdateEvent(++stepCount);
        }

        /// <summary>
        /// Executes command as a SELECT.
        /// Caller is responsible for disposing the datareader returned.
        /// </summary>
        /// <param name="connectionToOpen">connection</param>
        /// <param name="commandStr">query string</param>
        /// <returns>SqlCeDataReader</returns>
        public SqlCeDataReader ExecuteCommand(SqlCeConnection connectionToOpen, string commandStr)
        {
            // The command is not disposed here, and the reader is returned open for the caller to
            // close.
            var command = connectionToOpen.CreateCommand();
            command.CommandText = commandStr;
            var dataReader = command.ExecuteReader();
            return dataReader;
        }

        public void InsertFkConstraints()
        {
            _sqlCeWrapper.ExecuteScripts(DbScriptsUtil.GetSqlScripts(
                Settings.Default.CreateDatabaseConstraintsScripts.Cast<string>()));
        }

        public void DropTempTables()
        {
            _sqlCeWrapper.ExecuteScripts(DbScriptsUtil.GetSqlScripts(
                Settings.Default.DropMigratorTableScript.Cast<string>()));
        }


        public static string GetValidDbName(string dbName)
        {
            var validDbName = dbName;

            if (!string.IsNullOrEmpty(validDbName))
            {
                // remove company file extension
                if (validDbName.Contains(".myox"))
                    validDbName = Path.GetFileNameWithoutExtension(validDbName);
            }
            return validDbName;
        }

        private static string GetUniqueDbName(string location, string requestedDbName)
        {
            string validDbName = GetValidDbName(requestedDbName);

            int dbTryNumber = 0;
            // DatabaseExists checks each name in the repository location with the company file
            // extension.
            if (DatabaseExists(Path.Combine(location, validDbName + ".myox")))
            {
                for (; dbTryNumber < MaxDBNameTries; ++dbTryNumber)
                {
                    // Suffixes are two-digit and start at 01, e.g. "Company_01"; after
                    // "Company_99" the suffix becomes "Company_100".
                    var dbCandidateName = string.Format("{0}_{1}", validDbName, (dbTryNumber + 1).ToString("00"));

                    if (!DatabaseExists(Path.Combine(location, dbCandidateName + ".myox")))
                    {
                        validDbName = dbCandidateName;
                        break;
                    }
                }
            }

            // The counter reaches the limit only if every candidate name was taken.
            if (dbTryNumber == MaxDBNameTries)
            {
                throw new HuxleyUpgraderException(ExceptionCodes.TooManyUpgradedCompaniesFound);
            }

            return validDbName;
        }

        public void DeleteDatabase()
        {
            _sqlCeWrapper.DeleteDatabase();
        }

        public static bool DatabaseExists(string fileName)
        {
            return File.Exists(fileName);
        }

        private void CreateSchema()
        {
            _sqlCeWrapper.ExecuteScripts(DbScriptsUtil.GetSqlScripts(Settings.Default.CreateDatabaseScripts.Cast<string>()));
        }

        public void UpdateIdentityColumns(SqlCeConnection destDbCeConnection)
        {
            var command = destDbCeConnection.CreateCommand();

            // Selects every column that has a next identity value, which means every identity
            // column in the database.
            command.CommandText = @"select t.table_name as TABLENAME, c.column_name as COLUMNNAME from information_schema.tables t
                                    inner join information_schema.columns c
                                    on c.table_name = t.table_name
                                    where autoinc_next is not null";

            // Connection state is restored afterwards: the connection is closed only if this
            // method opened it.
            bool openedConnection = false;
            if (command.Connection.State != System.Data.ConnectionState.Open)
            {
                command.Connection.Open();
                openedConnection = true;
            }
            SqlCeDataReader dataReader = null;
            try
            {
                dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    string tableName = dataReader.GetString(0);
                    string columnName = dataReader.GetString(1);
                    DbCeManager.UpdateIdentityForTable(tableName, columnName, destDbCeConnection);
                }
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }

                if (openedConnection)
                {
                    command.Connection.Close();
                }
            }
        }

        public static void UpdateIdentityForTable(string tableName, string columnName, SqlCeConnection connection)
        {
            using (SqlCeCommand Command = new SqlCeCommand() { Connection = connection })
            {
                // Max plus one is the next free key; a NULL result means the table is empty.
                string queryString = string.Format("SELECT max([{0}]) + 1 from [{1}]", columnName.Replace("]", "]]"), tableName.Replace("]", "]]"));
                Command.CommandText = queryString;

                object result = Command.ExecuteScalar();

                if (result == DBNull.Value)
                {
                    // table is empty and has no identity, no further work required for this table
                    // exit from this table update
                    return;
                }

                // Note: Since at this point we know result isn't DBNull then it must be a 32 bit integer
                if (Convert.ToInt32(result) <= 0)
                {
                    // There are records in the table, with identity column set to negative/zero values,
                    // therefore we need to fail the migration, because the identites weren't assigned properly
                    throw new HuxleyDataException(ExceptionCodes.CantAutoIdentityInsert,
                        string.Format("The table {0} has a negative recordID. This means that there are inserted transactions that have not had identities set correctly", tableName));
                }

                // Reseeds the identity at the next free key so new rows do not collide with copied
                // keys; e.g. max 41 gives identity(42,1).
                queryString = string.Format("alter table [{1}] alter column [{2}] identity({0},1)", result, tableName.Replace("]", "]]"), columnName.Replace("]", "]]"));
                Command.CommandText = queryString;

                Command.ExecuteNonQuery();
            }
        }
    }
}
