/*
 * Each test gets its own database: the constructor creates "Company" in a new temporary folder,
 * with version 1.0 and feature mask 3, then opens a connection to Company.myox. Dispose closes
 * that connection and deletes the folder. The tests run SQL through Execute, which returns the
 * first column of the first row.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.UpgradeUtility;
using Xunit;

namespace UpgradeUtility.Tests
{
    public class DbCeManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, and the GUID folder name keeps each test's
        /// database apart from the others.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dbce-" + Guid.NewGuid().ToString("N"));
        private readonly SqlCeConnection _connection;

        public DbCeManagerTests()
        {
            Directory.CreateDirectory(_folder);
            var details = new RepositoryDetails { Location = _folder, Name = "Company" };
            new DbCeManager(details, true, new Version(1, 0), 3).CreateDatabase();
            _connection = new SqlCeConnection("Data Source=" + Path.Combine(_folder, "Company.myox"));
            _connection.Open();
        }

        public void Dispose()
        {
            // The connection is disposed before the recursive delete, so the database file is
            // closed when its folder goes.
            _connection.Dispose();
            Directory.Delete(_folder, true);
        }

        private object Execute(string sql)
        {
            using (var command = new SqlCeCommand(sql, _connection))
            {
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void CreateDatabase_RunsTheScriptsAndStoresTheVersion()
        {
            Assert.Equal("1.0", Execute("SELECT ProductVersion FROM DbVersionInfo"));
            Assert.Equal(3, Execute("SELECT FeatureSetMask FROM DbVersionInfo"));
            // A second database, "Other", in a folder that already holds one is expected to throw
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new DbCeManager(new RepositoryDetails { Location = _folder, Name = "Other" }).CreateDatabase());
        }

        [Fact]
        public void CreateDatabase_TakesTheNextFreeNameUnlessToldToOverwrite()
        {
            var details = new RepositoryDetails { Location = _folder, Name = "Company" };
            // Overwrite is false and Company.myox already exists from the constructor, so creation
            // must pick "Company_01" and write that name back into details.
            new DbCeManager(details, false, new Version(2, 0), 3).CreateDatabase();
            Assert.Equal("Company_01", details.Name);
            // The later steps work on the database under the name that the creation step chose.
            new DbCeManager(details).DropTempTables();
            Assert.Equal("Company_01", details.Name);
        }

        [Fact]
        public void UpdateIdentityColumns_ReseedsAfterExplicitIdsAndRefusesNegativeIds()
        {
            Execute("CREATE TABLE [Sample] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Name] nvarchar(20))");
            using (new AutoIdentityInsertEnabler("Sample", _connection))
            {
                Execute("INSERT INTO [Sample] ([RecordID], [Name]) VALUES (41, 'Copied')");
            }

            // After the explicit RecordID 41, the next identity value must be 42: 41 plus the
            // increment of 1.
            new DbCeManager(new RepositoryDetails { Location = _folder, Name = "Company" }).UpdateIdentityColumns(_connection);
            Execute("INSERT INTO [Sample] ([Name]) VALUES ('New')");
            Assert.Equal(42, Execute("SELECT [RecordID] FROM [Sample] WHERE [Name] = 'New'"));

            using (new AutoIdentityInsertEnabler("Sample", _connection))
            {
                Execute("DELETE FROM [Sample]");
                Execute("INSERT INTO [Sample] ([RecordID], [Name]) VALUES (-5, 'Unset')");
            }

            // With only RecordID -5 left in the table, reseeding is expected to fail with
            // CantAutoIdentityInsert.
            var e = Assert.Throws<HuxleyDataException>(() => DbCeManager.UpdateIdentityForTable("Sample", "RecordID", _connection));
            Assert.Equal(ExceptionCodes.CantAutoIdentityInsert, e.ExceptionCode);
        }
    }
}
