/*
 * Exercises AutoIdentityInsertEnabler and ItemInfoList against a real SQL Server Compact database.
 * The constructor makes a fresh folder and .myox file, opens one connection shared by every
 * statement, and creates minimal Item and InventoriedItem tables with identity keys. xUnit builds
 * a new instance for each test, so every test starts with empty tables and identity seeds at 1.
 * Dispose closes the connection first, then deletes the folder along with the database file.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using Xunit;

namespace UpgradeUtility.Tests
{
    /// <summary>First-commit classes on a database made by the SQL Server Compact stand-in.</summary>
    public class SqlServerCeTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "sqlce-" + Guid.NewGuid().ToString("N"));
        private readonly SqlCeConnection _connection;

        public SqlServerCeTests()
        {
            Directory.CreateDirectory(_folder);
            string connectionString = "Data Source=" + Path.Combine(_folder, "Company.myox") + ";Max Database Size=4091;Persist Security Info=False;";
            // The database file has to exist before a connection can open it, so the engine
            // creates it from the same connection string first.
            new SqlCeEngine(connectionString).CreateDatabase();
            _connection = new SqlCeConnection(connectionString);
            _connection.Open();
            // Only the columns the classes under test read are declared. RecordID is an identity
            // column, so an explicit id is refused until identity insert is switched on.
            Execute("CREATE TABLE [Item] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [Name] nvarchar(30) NOT NULL, " +
                    "[AssetAccountId] int NULL, [CostOfSalesAccountId] int NULL, [ExpenseAccountId] int NULL, [IncomeAccountId] int NULL)");
            Execute("CREATE TABLE [InventoriedItem] ([RecordID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [ItemId] int NOT NULL, " +
                    "[QuantityOnHandForPurchases] float NOT NULL, [CurrentValueOnHandForPurchases] money NOT NULL)");
        }

        public void Dispose()
        {
            _connection.Dispose();
            Directory.Delete(_folder, true);
        }

        private object Execute(string sql)
        {
            using (var command = new SqlCeCommand(sql, _connection))
                return command.ExecuteScalar();
        }

        [Fact]
        public void AutoIdentityInsertEnabler_AllowsExplicitIdsOnlyWhileInScope()
        {
            Execute("INSERT INTO [Item] ([Name]) VALUES ('Generated')");
            // The same explicit insert fails without the enabler, which shows that the enabler,
            // not the table, is what allows it below.
            Assert.Throws<SqlCeException>(() => Execute("INSERT INTO [Item] ([RecordID], [Name]) VALUES (40, 'Explicit')"));

            // Leaving the using block disposes the enabler, which switches identity insert off
            // again, as the throw after the block shows.
            using (new AutoIdentityInsertEnabler("Item", _connection))
            {
                Execute("INSERT INTO [Item] ([RecordID], [Name]) VALUES (40, 'Explicit')");
                // @@IDENTITY returns the last identity value inserted on this connection, here the
                // explicit 40.
                Assert.Equal(40, Convert.ToInt32(Execute("SELECT @@IDENTITY")));
            }

            Assert.Throws<SqlCeException>(() => Execute("INSERT INTO [Item] ([RecordID], [Name]) VALUES (41, 'Explicit')"));
            // Explicit ids leave the identity seed alone; the next generated id follows the first one.
            Execute("INSERT INTO [Item] ([Name]) VALUES ('Generated')");
            Assert.Equal(2, Convert.ToInt32(Execute("SELECT @@IDENTITY")));
            // The row with id 40 is still there after the enabler has gone.
            Assert.Equal("Explicit", Execute("SELECT [Name] FROM [Item] WHERE [RecordID] = 40"));
        }

        [Fact]
        public void AutoIdentityInsertEnabler_UnknownTable_ThrowsCantAutoIdentityInsert()
        {
            // For an unknown table the constructor wraps the engine's failure in
            // HuxleyUpgraderException and keeps the SqlCeException as InnerException.
            var e = Assert.Throws<HuxleyUpgraderException>(() => new AutoIdentityInsertEnabler("NoSuchTable", _connection));
            Assert.Equal(ExceptionCodes.CantAutoIdentityInsert, e.ExceptionCode);
            Assert.IsType<SqlCeException>(e.InnerException);
        }

        [Fact]
        public void ItemInfoList_ReadsTheColumnsAsTheirSqlServerCompactTypes()
        {
            // Item 1 gets three of its four account ids and item 2 gets none. Only item 1 has an
            // inventory row, and there is no item 3.
            Execute("INSERT INTO [Item] ([Name], [AssetAccountId], [CostOfSalesAccountId], [IncomeAccountId]) VALUES ('Widget', 11, 12, 14)");
            Execute("INSERT INTO [Item] ([Name]) VALUES ('Service')");
            Execute("INSERT INTO [InventoriedItem] ([ItemId], [QuantityOnHandForPurchases], [CurrentValueOnHandForPurchases]) VALUES (1, 2.5, 10.75)");

            // The constructor unboxes int, double and decimal directly and throws on any other type.
            var list = new ItemInfoList(_connection);

            // Lookups are by item id. Ids 1 and 2 come from the identity seed, in insert order.
            Assert.Equal(11, list.GetItemAssetAcctId(1));
            Assert.Equal(12, list.GetItemCogsAcctId(1));
            Assert.Equal(2.5, list.GetItemOnHand(1));
            Assert.Equal(10.75m, list.GetItemCurrentValue(1));
            // Null comes back for a NULL column, for an item that has no inventory row (item 2),
            // and for an id with no item at all (3).
            Assert.Null(list.GetItemIncomeAcctId(2));
            Assert.Null(list.GetItemOnHand(2));
            Assert.Null(list.GetItemCurrentValue(3));
        }
    }
}
