/*
 * Migration tests for the upgrade utility. MigratedSample builds a sample Premier company file,
 * optionally older, in foreign currency or changed by SQL, and runs the upgrader on it into a
 * database named "Migrated" in the same folder. It counts the upgrader's new-step events and then
 * opens a SQL CE connection on the result. The "Migration" collection shares one full-run sample
 * among all MigrationTests, and each test reads it through Scalar. Tests that need a varied file
 * build their own MigratedSample in a using block, so Dispose closes its connection and deletes
 * its folder.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.UpgradeUtility;
using Xunit;

namespace UpgradeUtility.Tests
{
    /// <summary>Migrates the sample company once, as the host does, into a fresh database.</summary>
    public sealed class MigratedSample : IDisposable
    {
        /// <summary>
        /// xUnit builds the collection fixture through this constructor: the plain sample file,
        /// every step run.
        /// </summary>
        public MigratedSample() : this(null)
        {
        }

        /// <param name="runToStep">The name of the first step not to run; null runs every step.</param>
        /// <param name="sql">Run on the built sample first, to vary it.</param>
        internal MigratedSample(string runToStep, bool older = false, bool foreignCurrency = false, string sql = null)
        {
            // Create returns the path of the built file. Its folder holds the source, the migrated
            // database and the logs, and Dispose deletes all of it.
            var premierFile = SampleCompany.Create(older, foreignCurrency);
            // The SQL changes the sample before the upgrader reads it, which is how the
            // faulty-data and reverse-charge tests vary the input.
            if (sql != null)
            {
                SampleCompany.Execute(premierFile, sql);
            }

            // Source and target share this folder, so the target file lands beside the source
            // under a different name.
            Folder = Path.GetDirectoryName(premierFile);
            var source = new RepositoryDetails { IsLegacyRepository = true, Location = Folder, Name = Path.GetFileName(premierFile) };
            var target = new RepositoryDetails { Location = Folder, Name = "Migrated" };
            Log = new UpgradeLogging(Folder, Folder);
            using (var upgrader = new VALNEVIK.Huxley.UpgradeUtility.UpgradeUtility(new Version(1, 0)))
            {
                // Only events flagged IsNewStep count, so several status changes within one step
                // add just one.
                upgrader.OnStatusChanged += (sender, e) => StepCount += e.UpgraderEventDetails.IsNewStep ? 1 : 0;
                // The user details come from the source file, and the session context is set from
                // them before the upgrader is initialised.
                upgrader.GetCurrentUserDetails(source, out var userName, out var userId);
                UserSessionMigrationContext.Initialise(userId.Value, userName, Guid.NewGuid());
                // Initiliase returns the length of the step list, which the finishing test
                // compares with StepCount after a full run.
                StepListLength = upgrader.Initiliase(source, target, ComplianceRegion.Australia, true, false, 19, 5);
                // RunToStep is set after Initiliase and before Upgrade. Null runs every step; a
                // step name stops the run just before that step.
                upgrader.RunToStep = runToStep;
                // If Upgrade throws, the constructor throws with it, the connection is never
                // opened and the caller gets no instance.
                upgrader.Upgrade();
            }

            // The migrated database is the target name plus ".myox" in the folder. It is opened
            // only after the upgrader has been disposed.
            Connection = new SqlCeConnection("Data Source=" + Path.Combine(Folder, target.Name + ".myox"));
            Connection.Open();
        }

        public string Folder { get; }

        public UpgradeLogging Log { get; }

        public int StepListLength { get; }

        /// <summary>
        /// Set only by the status handler while Upgrade runs; it stays fixed afterwards.
        /// </summary>
        public int StepCount { get; private set; }

        public SqlCeConnection Connection { get; }

        /// <summary>
        /// Each call runs a new command on the shared connection and returns the first column of
        /// the first row as an object. The tests compare that boxed value with Assert.Equal, so the
        /// expected literal must have the column's exact type. COUNT(*) needs an int such as 2,
        /// money columns a decimal such as 110m, and a float rate a double such as 10.0; an int 10
        /// would not equal a boxed 10.0.
        /// </summary>
        public object Scalar(string query)
        {
            using (var command = new SqlCeCommand(query, Connection))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The connection is closed first because it works on the database file inside the folder
        /// that is deleted next.
        /// </summary>
        public void Dispose()
        {
            Connection.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Every class in the "Migration" collection receives the same MigratedSample, built once and
    /// disposed after the collection's last test. Parallelization is disabled because these tests
    /// build further samples and open connections while they run.
    /// </summary>
    [CollectionDefinition("Migration", DisableParallelization = true)]
    public class MigrationCollection : ICollectionFixture<MigratedSample>
    {
    }

    [Collection("Migration")]
    public class MigrationTests
    {
        /// <summary>
        /// The shared fixture: no test may change its database, since every other test in the
        /// collection reads the same data.
        /// </summary>
        private readonly MigratedSample _migrated;

        public MigrationTests(MigratedSample migrated)
        {
            _migrated = migrated;
        }

        [Fact]
        public void CompanyListsAndTax_AreMigrated()
        {
            Assert.Equal("Sample Company Pty Ltd", _migrated.Scalar("SELECT CompanyName FROM CompanyInfo"));
            // RecordID 11 is the account the sample gives number 1-1110.
            Assert.Equal("1-1110", _migrated.Scalar("SELECT AccountNumber FROM Account WHERE RecordID = 11"));
            Assert.Equal(10.0, _migrated.Scalar("SELECT Rate FROM TaxCode WHERE Code = 'GST'"));
            // Two users are migrated, and the administrator stays active; the faulty-data test
            // shows that an inactive administrator stops the run instead.
            Assert.Equal(2, _migrated.Scalar("SELECT COUNT(*) FROM [User]"));
            Assert.Equal(true, _migrated.Scalar("SELECT IsActive FROM [User] WHERE IsAdministrator = 1"));
            Assert.Equal(26, _migrated.Scalar("SELECT COUNT(*) FROM Tag"));
        }

        [Fact]
        public void Payroll_IsMigrated()
        {
            Assert.Equal(7, _migrated.Scalar("SELECT Type FROM PayrollCategory WHERE Name = 'PAYG Withholding'"));
            Assert.Equal(3, _migrated.Scalar("SELECT COUNT(*) FROM TaxTable"));
            Assert.Equal(2, _migrated.Scalar("SELECT COUNT(*) FROM EmployeePayrollDetails"));
        }

        [Fact]
        public void Cards_AreMigrated()
        {
            Assert.Equal("Brown Retail Pty Ltd", _migrated.Scalar("SELECT Name FROM Card WHERE RecordID = 101"));
            Assert.Equal(true, _migrated.Scalar("SELECT IsIndividual FROM Card WHERE RecordID = 102"));
            Assert.Equal(3, _migrated.Scalar("SELECT COUNT(*) FROM SupplierBuyingDetails"));
            Assert.Equal(3, _migrated.Scalar("SELECT COUNT(*) FROM CustomerSellingDetails"));
            // The supplier keeps its remittance type as its payment method.
            Assert.Equal(1, _migrated.Scalar("SELECT PaymentMethod FROM SupplierPaymentDetails WHERE SupplierId = 202"));
            // An employee with no address gets an empty one.
            Assert.Equal("", _migrated.Scalar("SELECT A.Street FROM CardAddress C JOIN Address A ON A.RecordID = C.AddressId WHERE C.CardId = 302"));
        }

        [Fact]
        public void CashTransactions_BecomeJournalsAndEvents()
        {
            // Counts for the whole sample: cash transactions and pays become journal transactions,
            // employee payment lines, tax transactions and schedules.
            Assert.Equal(10, _migrated.Scalar("SELECT COUNT(*) FROM JournalTransaction"));
            Assert.Equal(7, _migrated.Scalar("SELECT COUNT(*) FROM EmployeePaymentEventLine"));
            Assert.Equal(18, _migrated.Scalar("SELECT COUNT(*) FROM TaxTransaction"));
            Assert.Equal(4, _migrated.Scalar("SELECT COUNT(*) FROM Schedule"));
            // The customer receipt and the supplier payment reach the invoice and the bill they settle.
            Assert.Equal(110m, _migrated.Scalar("SELECT AppliedAmount FROM BusinessEvent WHERE RecordID = 1"));
            // Event 3 is the 110 bill checked in SalesAndPurchases, of which the supplier payment
            // applies 55.
            Assert.Equal(55m, _migrated.Scalar("SELECT AppliedAmount FROM BusinessEvent WHERE RecordID = 3"));
            // Spend money takes its tax off the amount paid; the tax itself is positive, as a purchase's is.
            Assert.Equal(-50m, _migrated.Scalar("SELECT CachedAmount FROM BusinessEvent WHERE RecordID = 16"));
            // The tax component is found through the lines whose parent is spend money event 16,
            // the same event whose amount is -50.
            Assert.Equal(5m, _migrated.Scalar("SELECT C.Amount FROM TaxTransactionComponent C JOIN BusinessEventLine L ON L.TaxTransactionId = C.TaxTransactionId WHERE L.ParentBusinessEventId = 16"));
            // A sale's journal balances with its GST.
            Assert.Equal(0m, _migrated.Scalar("SELECT SUM(CASE WHEN L.IsCredit = 1 THEN -L.Amount ELSE L.Amount END) FROM JournalLine L JOIN JournalTransaction J ON J.RecordID = L.JournalTransactionRecordId WHERE J.BusinessEventId = 1"));
            // Pays: the hourly wages line keeps its hours, PAYG stands on its own line.
            Assert.Equal(38m, _migrated.Scalar("SELECT Hours FROM EmployeePaymentEventLine WHERE EmployeePaymentEventId = 23 AND PayrollCategoryId = 2"));
            // Pay 22 with category 6 carries 380 on a line of its own.
            Assert.Equal(380m, _migrated.Scalar("SELECT Amount FROM EmployeePaymentEventLine WHERE EmployeePaymentEventId = 22 AND PayrollCategoryId = 6"));
            // The bank deposit names the receipt it deposits, which stays deposited; the transfer has its line.
            Assert.Equal(19, _migrated.Scalar("SELECT OriginalEventId FROM BusinessEventLine WHERE ParentBusinessEventId = 21"));
            // Receipt 19 is the event the deposit's line names above.
            Assert.Equal(true, _migrated.Scalar("SELECT IsDeposited FROM BusinessEvent WHERE RecordID = 19"));
            // Event 24 is the transfer, with exactly one line.
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM BusinessEventLine WHERE ParentBusinessEventId = 24"));
            // The journal of the next fiscal year moves the current year earnings account.
            Assert.Equal(-50m, _migrated.Scalar("SELECT Activity FROM AccountRegister WHERE AccountId = 32 AND Year = 2016 AND Month = 7"));
            // A header account's opening month holds the opening balances of all its accounts.
            Assert.Equal(-990m, _migrated.Scalar("SELECT Adjustment FROM AccountRegister WHERE AccountId = 2 AND Year = 2015 AND Month = 6"));
        }

        [Fact]
        public void Inventory_IsMigrated()
        {
            // Items are found by item number, not record id.
            Assert.Equal("Widget", _migrated.Scalar("SELECT Name FROM Item WHERE ItemNumber = 'W-100'"));
            Assert.Equal(2, _migrated.Scalar("SELECT DefaultBuyLocationId FROM InventoriedItem WHERE ItemId = 2"));
            // Six inventory transactions in all, of which the bill's carries a quantity of 2.0.
            Assert.Equal(6, _migrated.Scalar("SELECT COUNT(*) FROM InventoryTransaction"));
            // The bill takes its items into stock.
            Assert.Equal(2.0, _migrated.Scalar("SELECT Quantity FROM InventoryTransaction WHERE BusinessEventId = 3"));
            // Six inventory pools and two auto-build lines come from the sample's stock items.
            Assert.Equal(6, _migrated.Scalar("SELECT COUNT(*) FROM InventoryPool"));
            Assert.Equal(2, _migrated.Scalar("SELECT COUNT(*) FROM ItemAutoBuildLine"));
        }

        [Fact]
        public void JobsCategoriesAndActivities_AreMigrated()
        {
            Assert.Equal("Shop fit-out", _migrated.Scalar("SELECT Description1 FROM Job WHERE Code = 'J101'"));
            // Four category register rows but only two category balances.
            Assert.Equal(4, _migrated.Scalar("SELECT COUNT(*) FROM CategoryRegister"));
            Assert.Equal(2, _migrated.Scalar("SELECT COUNT(*) FROM CategoryBalance"));
            Assert.Equal(2, _migrated.Scalar("SELECT COUNT(*) FROM ActivitySlip"));
        }

        [Fact]
        public void SalesAndPurchases_BecomeEventsOrdersAndQuotes()
        {
            // Invoice 1 and bill 3 both total 110, matching the amounts that the receipt and the
            // payment apply to them.
            Assert.Equal(110m, _migrated.Scalar("SELECT CachedAmount FROM BusinessEvent WHERE RecordID = 1"));
            Assert.Equal(110m, _migrated.Scalar("SELECT CachedAmount FROM BusinessEvent WHERE RecordID = 3"));
            Assert.Equal("Widgets for the new store", _migrated.Scalar("SELECT Memo FROM BusinessEvent WHERE RecordID = 1"));
            Assert.Equal("Widget, blue", _migrated.Scalar("SELECT Description FROM BusinessEventLine WHERE ParentBusinessEventId = 1"));
            // Orders and quotes become rows of their own tables, one of each for sales and for
            // purchases.
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM SaleOrder"));
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM SaleQuote"));
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM PurchaseOrder"));
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM PurchaseQuote"));
            // The zero-amount sale collects its tax; the recurring sale and the memorised purchase have their templates.
            Assert.Equal(true, _migrated.Scalar("SELECT T.IsTaxCollected FROM TaxTransaction T JOIN BusinessEventLine L ON L.TaxTransactionId = T.RecordID WHERE L.ParentBusinessEventId = 12"));
            // The recurring sale becomes sale order template 1 and the memorised purchase becomes
            // purchase quote template 2, the ids that the line counts below filter on.
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM SaleOrderTemplate"));
            Assert.Equal(1, _migrated.Scalar("SELECT COUNT(*) FROM PurchaseQuoteTemplate"));
            // Their lines hang off them: the recurring sale's three, the memorised purchase's two.
            Assert.Equal(new object[] { 3, 2 }, new[] { _migrated.Scalar("SELECT COUNT(*) FROM SaleOrderLineTemplate WHERE ParentSaleOrderTemplateId = 1"),
                _migrated.Scalar("SELECT COUNT(*) FROM PurchaseQuoteLineTemplate WHERE ParentPurchaseQuoteTemplateId = 2") });
            // A reverse-charge bill line with equal amounts is taken as gross: 110 at 10% is 100 net and 10 tax.
            using (var reverseCharge = new MigratedSample(null, sql: "INSERT INTO TaxCode VALUES (7, 1, CAST('RC' AS BLOB), CAST('Reverse charge' AS BLOB), 1, 10, 0, 203, 24, 23, X'04000000');"
                + " UPDATE InvoiceLines SET taxCodeID = 7, amount = -110, inclusiveAmount = -110 WHERE recordID = 9; UPDATE TaxInfo SET taxCodeID = 7, tif = X'04000000' WHERE recordID = 13"))
            {
                Assert.Equal(10m, reverseCharge.Scalar("SELECT CalculatedTaxAmount FROM TaxTransactionComponent WHERE TaxCodeId = 7"));
            }
        }

        [Fact]
        public void Finishing_DropsTheMigratorTables()
        {
            // After a full run, every step in the list raised exactly one new-step event.
            Assert.Equal(_migrated.StepListLength, _migrated.StepCount);
            // The SaleAndPurchase table is gone from the schema once the run has finished.
            Assert.Equal(0, _migrated.Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'SaleAndPurchase'"));
            // Finishing leaves 28 company default forms.
            Assert.Equal(28, _migrated.Scalar("SELECT COUNT(*) FROM CompanyDefaultForm"));
            // The foreign keys hold from then on.
            Assert.Throws<SqlCeException>(() => _migrated.Scalar("INSERT INTO CardAddress (CardId, AddressIndex, AddressId) VALUES (999, 1, 1)"));
        }

        [Fact]
        public void HuxleySQLAccess_RunsTheProjectsQueries()
        {
            // The fiscal year start, as the job and item register steps compute it.
            var start = HuxleySQLAccess.GetData(_migrated.Connection,
                "SELECT TOP(1) DATEADD(mm,1,CONVERT(datetime, CAST(CurrentFiscalYear as nvarchar(4))+'/'+CAST(LastFiscalMonth as nvarchar(2))+'/01', 111))[StartDate] FROM AccountingProperties");
            // Traced: the string built is CurrentFiscalYear/LastFiscalMonth/01 in style 111
            // (yyyy/mm/dd), and one month is added. A 2016 year with last month 6 gives 2016/6/01,
            // then 1 July 2016.
            Assert.Equal(new DateTime(2016, 7, 1), start.Tables[0].Rows[0]["StartDate"]);
            var years = HuxleySQLAccess.GetData(_migrated.Connection, "SELECT DISTINCT DATEPART(YYYY,DateOccurred)[Year] FROM JournalTransaction ORDER BY 1");
            // DATEPART returns an int, so each year comes back as a boxed int and the expected
            // array holds ints in ascending order.
            Assert.Equal(new object[] { 2015, 2016 }, years.Tables[0].Select().Select(row => row["Year"]).ToArray());
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void OlderAndForeignCurrencyFiles_Migrate(bool older, bool foreignCurrency)
        {
            // The two cases never combine both flags: one is an older file in local currency, the
            // other a current file in foreign currency.
            using (var other = new MigratedSample(null, older, foreignCurrency))
            {
                // Both variants still migrate all nine cards.
                Assert.Equal(9, other.Scalar("SELECT COUNT(*) FROM Card"));
                // With foreign currency at least one business event keeps a currency code; without
                // it none does.
                Assert.Equal(foreignCurrency, (int)other.Scalar("SELECT COUNT(*) FROM BusinessEvent WHERE ForeignCurrencyCode IS NOT NULL") > 0);
                // The USD customer and the trade accounts linked to USD keep their foreign balances.
                Assert.Equal(foreignCurrency ? 1 : 0, other.Scalar("SELECT COUNT(*) FROM CardBalanceForeign WHERE CardId = 103 AND CurrentBalanceForeign = 300"));
                // Two foreign account balances with foreign currency, none without.
                Assert.Equal(foreignCurrency ? 2 : 0, other.Scalar("SELECT COUNT(*) FROM AccountBalanceForeign"));
            }
        }

        [Theory]
        [InlineData("UPDATE Memos SET \"memoInfo[V]\" = 'two parts' WHERE recordID = 1", ExceptionCodes.E_InvalidPremierDataFile)]
        [InlineData("UPDATE Misc SET isInactive = 1 WHERE recordType = 52 AND recordID = 1", ExceptionCodes.UserTableMigrateStep_AdminIsInactive)]
        [InlineData("UPDATE Cards SET currentBalance = 10000000000000000 WHERE recordID = 101", ExceptionCodes.UpgraderToolCardBalanceOutOfRange)]
        [InlineData("UPDATE Cards SET \"maritalStatus(0)\" = 99 WHERE recordID = 301", ExceptionCodes.UpgraderToolEmployeeInvalidTaxTable)]
        [InlineData("UPDATE CurrencyTag SET ExchangeRate = 0", ExceptionCodes.BusinessRuleError, true)]
        public void FaultyData_StopsTheMigration(string fault, ExceptionCodes code, bool foreignCurrency = false)
        {
            // The exception comes from the constructor itself, raised by Upgrade on the changed
            // data. Only the exchange-rate case sets foreignCurrency.
            var e = Assert.Throws<HuxleyUpgraderException>(() => new MigratedSample(null, foreignCurrency: foreignCurrency, sql: fault));
            // Each fault maps to its own exception code, not just to a failure.
            Assert.Equal(code, e.ExceptionCode);
        }

        [Fact]
        public void RunToStep_StopsBeforeThatStep()
        {
            // The run stops before the cards step: the accounts are already migrated, but no card
            // is.
            using (var partial = new MigratedSample("CardsTableMigrateStep"))
            {
                Assert.Equal(29, partial.Scalar("SELECT COUNT(*) FROM Account"));
                Assert.Equal(0, partial.Scalar("SELECT COUNT(*) FROM Card"));
            }
        }
    }
}
