/*
 * Drives the upgrader over sample company files: it initialises a migration, reads login and
 * company facts, and cleans up. Each test builds its own sample, varies it with SQL or file
 * attributes, and holds an upgrader in using so that Dispose runs; the cleanup test shows Dispose
 * clearing the step helper's static ItemTypeMap. The upgrader, the logging and the step helper
 * keep static state, so the collection defined here turns off parallel runs for every class that
 * joins it. Initialise calls the plain or the parallel entry point with the same region and fixed
 * arguments.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using Xunit;
using Upgrader = VALNEVIK.Huxley.UpgradeUtility.UpgradeUtility;

namespace UpgradeUtility.Tests
{
    /// <summary>UpgradeUtility, UpgradeLogging and the step helper keep static state: their tests run one at a time.</summary>
    [CollectionDefinition("UpgradeUtility", DisableParallelization = true)]
    public class UpgradeUtilityCollection
    {
    }

    /// <summary>
    /// Joins the non-parallel collection, so no two of these tests use the upgrader's static state
    /// at the same time.
    /// </summary>
    [Collection("UpgradeUtility")]
    public class UpgradeUtilityTests
    {
        /// <summary>
        /// The target is Migrated.myox beside the source. Callers assert only that the returned
        /// number is above 60, not an exact value.
        /// </summary>
        static int Initialise(Upgrader upgrader, RepositoryDetails source, bool parallel = false)
        {
            var target = new RepositoryDetails { Location = source.Location, Name = "Migrated.myox" };
            return parallel
                ? upgrader.InitialiseForParallelExecution(source, target, ComplianceRegion.Australia, true, true, 19, 5)
                : upgrader.Initiliase(source, target, ComplianceRegion.Australia, true, true, 19, 5);
        }

        /// <summary>
        /// Copies the text one character at a time into a SecureString, the form the login check
        /// takes for a password.
        /// </summary>
        static SecureString Secure(string text)
        {
            var secure = new SecureString();
            text.ToList().ForEach(secure.AppendChar);
            return secure;
        }

        /// <summary>
        /// Reads the major version from the file's FileVersion table: 6 for the older variant and
        /// 13 for a raised copy.
        /// </summary>
        static int MajorVersion(string path) => Convert.ToInt32(SampleCompany.Execute(path, "SELECT MajorVersion FROM FileVersion"));

        [Fact]
        public void Initiliase_ChecksTheSampleAndListsTheSteps()
        {
            var path = SampleCompany.Create();
            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                // The helper's static fields are asserted inside the using block because disposing
                // the upgrader clears them, as the cleanup test shows.
                Assert.True(Initialise(upgrader, SampleCompany.Source(path)) > 60);
                Assert.Equal(path, Upgrader.OriginalFilePath);
                // PreMigrateChecking ran: it mapped the items and found the N-T tax code.
                Assert.NotEmpty(UpgradeVersionLegacyToV1Helper.ItemTypeMap);
                Assert.Equal(2, UpgradeVersionLegacyToV1Helper.DefaultItemTaxCodeId);
            }
        }

        [Fact]
        public void InitialiseForParallelExecution_RaisesAnOlderFileAndGoesOnWithTheCopy()
        {
            var path = SampleCompany.Create(older: true);
            var folder = Path.GetDirectoryName(path);
            var source = SampleCompany.Source(path);
            // An empty .box beside the source lets the test check that the raised copy gets a .box
            // of its own.
            File.WriteAllText(Path.Combine(folder, "Sample.box"), "");
            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                Assert.True(Initialise(upgrader, source, parallel: true) > 60);
            }

            // The parallel path leaves the version 6 source as it was and writes one more .myo in
            // the same folder. Single fails if there is none or more than one.
            var raised = Directory.GetFiles(folder, "*.myo").Single(f => f != path);
            // Initialising changes source.Name to the raised copy, so later steps that use the
            // same details read that file and not the original.
            Assert.Equal(Path.GetFileName(raised), source.Name);
            Assert.Equal(13, MajorVersion(raised));
            Assert.True(File.Exists(Path.ChangeExtension(raised, ".box")));
            Assert.Equal(6, MajorVersion(path));
            // Both the raise step and the verify step record their outcome in their own log file
            // beside the source.
            Assert.Contains("UPGRADE_SUCCESSED", File.ReadAllText(Path.Combine(folder, "UpgraderData.log")));
            Assert.Contains("VERIFY_SUCCESSED", File.ReadAllText(Path.Combine(folder, "VerifyData.log")));
        }

        [Theory]
        [InlineData("missing", ExceptionCodes.InvalidSourcePremierFile)]
        [InlineData("read-only", ExceptionCodes.ReadOnlyFileNoMigrate)]
        [InlineData("CREATE TABLE Bogus (recordID INT, recordType SHORT)", ExceptionCodes.FailedVerify)]
        [InlineData("UPDATE Items SET onHand = -1 WHERE recordID = 2", ExceptionCodes.CheckNegativeInventoryExist)]
        [InlineData("INSERT INTO JET (recordID, recordType, setID, lineNumber, entryWindow, acctPtr, invoicePtr, depositStatus, CurrencyTag) VALUES (900, 1, 900, 0, 31, 11, 4, 0, NULL)", ExceptionCodes.CheckReceiveItemOrPartialDepositExist)]
        [InlineData("INSERT INTO JET (recordID, recordType, setID, lineNumber, entryWindow, acctPtr, invoicePtr, depositStatus, CurrencyTag) VALUES (900, 1, 900, 0, 22, 16, NULL, 2, NULL), (901, 1, 900, 1, 22, 16, NULL, 0, NULL)",
            ExceptionCodes.CheckPartialDepositTransactionExist)]
        public void Initiliase_RefusesAFaultySource(string fault, ExceptionCodes code)
        {
            // Each case either removes the file, makes it read-only, or runs SQL that breaks one
            // pre-migration rule, such as an extra table, a negative on-hand quantity, or
            // receive-item and partial-deposit entries in JET.
            var path = SampleCompany.Create();
            switch (fault)
            {
                case "missing":
                    File.Delete(path);
                    break;
                case "read-only":
                    File.SetAttributes(path, FileAttributes.ReadOnly);
                    break;
                default:
                    SampleCompany.Execute(path, fault);
                    break;
            }

            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                var e = Assert.Throws<HuxleyUpgraderException>(() => Initialise(upgrader, SampleCompany.Source(path)));
                Assert.Equal(code, e.ExceptionCode);
                // Only the verifier's failure names the offending table in its message.
                if (code == ExceptionCodes.FailedVerify)
                {
                    Assert.Contains("Bogus", e.Message);
                }
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InitiliaseA_SkipsTheVerifierUnlessTheFileWasRaised(bool older)
        {
            // The stray Bogus table fails verification. InitiliaseA is expected to reject it only
            // for the older file, which is raised first, and to go on with a current file.
            var path = SampleCompany.Create(older);
            SampleCompany.Execute(path, "CREATE TABLE Bogus (recordID INT, recordType SHORT)");
            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                var target = new RepositoryDetails { Location = Path.GetDirectoryName(path), Name = "Migrated" };
                Func<int> initialise = () => upgrader.InitiliaseA(SampleCompany.Source(path), target, ComplianceRegion.Australia, true, false, false);
                if (older)
                {
                    Assert.Equal(ExceptionCodes.FailedVerify, Assert.Throws<HuxleyUpgraderException>(() => initialise()).ExceptionCode);
                }
                else
                {
                    Assert.True(initialise() > 60);
                }
            }
        }

        [Theory]
        [InlineData(false, "Administrator", "secret", true)]
        [InlineData(false, "Alice", "ALICE", true)]
        [InlineData(false, "Alice", "secret", false)]
        [InlineData(false, "Nobody", "secret", false)]
        [InlineData(true, "Administrator", "Secret", true)]
        [InlineData(true, "Administrator", "alice", false)]
        public void MYOLoginVerifier_ChecksThePasswordOfTheFilesVersion(bool older, string user, string password, bool expected)
        {
            // On a current file, the rows expect the administrator with 'secret' and the second
            // user with the upper-case password to pass, and a wrong password or an unknown user
            // to fail. On the older file the administrator passes with 'Secret' and fails with
            // 'alice'.
            var path = SampleCompany.Create(older);
            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                Assert.Equal(expected, upgrader.MYOLoginVerifier(SampleCompany.Source(path), user, Secure(password)));
            }
        }

        [Theory]
        [InlineData("", "Administrator", 1)]
        [InlineData("UPDATE Misc SET \"userName[26]\" = CAST('Boss' AS BLOB) WHERE recordType = 52 AND recordID = 1", "Boss", 1)]
        [InlineData("UPDATE Misc SET \"userName[26]\" = CAST((CASE recordID WHEN 1 THEN 'Boss' ELSE 'User Name' END) AS BLOB) WHERE recordType = 52",
            "User Name", 2)]
        public void GetCurrentUserDetails_PrefersTheAdministrator(string sql, string userName, int userId)
        {
            // Tracing the rows: the plain sample gives Administrator with id 1. Renaming only user
            // 1 to Boss still returns user 1. Naming every other user 'User Name' returns user 2
            // under that name instead.
            var path = SampleCompany.Create();
            // An empty string leaves the sample exactly as built.
            if (sql != "")
            {
                SampleCompany.Execute(path, sql);
            }

            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                upgrader.GetCurrentUserDetails(SampleCompany.Source(path), out var name, out var id);
                Assert.Equal(userName, name);
                Assert.Equal(userId, id);
            }
        }

        [Fact]
        public void FileFacts_ReadTheCompanyAndKeepTheLicenceCheck()
        {
            var path = SampleCompany.Create();
            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                Assert.Equal("Sample Company Pty Ltd", upgrader.GetCompanyName(path));
                // The unregistered sample has an empty serial number, so GetProductCode reports
                // the enum's default code, highLevel false and the Normal feature.
                Assert.Equal("", upgrader.GetSerialNumber(path));
                Assert.False(upgrader.IsMultiCurrencyProduct(path));
                Assert.Equal(default(ProductCode), upgrader.GetProductCode(path, out var highLevel, out var feature));
                Assert.False(highLevel);
                Assert.Equal(UpgradeFileFeatures.Normal, feature);

                // A registered file: the refusing registration decoder leaves it without product code or data file id.
                SampleCompany.Execute(path, "UPDATE Misc SET \"serialNumber[14]\" = CAST('612345678901' AS BLOB), \"regInfo[14]\" = zeroblob(14) WHERE recordType = 2");
                Assert.Equal("612345678901", upgrader.GetSerialNumber(path));
                // This overload leaves out the feature output; like the full one, it gives the
                // default code for this file.
                Assert.Equal(default(ProductCode), upgrader.GetProductCode(path, out highLevel));
                Assert.Equal(0, upgrader.GetCdfid(path));
            }
        }

        [Theory]
        [InlineData(true, false, ProductCode.Advanced, UpgradeFileFeatures.MultiCurrency)]
        [InlineData(true, true, default(ProductCode), UpgradeFileFeatures.Normal)]
        [InlineData(false, false, ProductCode.Advanced, UpgradeFileFeatures.Enterprise)]
        public void GetProductCode_MarksMulticurrencyAndEnterpriseFiles(bool foreignCurrency, bool allowMulticurrency, ProductCode code, UpgradeFileFeatures feature)
        {
            var path = SampleCompany.Create(foreignCurrency: foreignCurrency);
            if (!foreignCurrency)
            {
                // The sample without foreign currency gets this CoPref5 value instead, which the
                // last row expects to be reported as Enterprise.
                SampleCompany.Execute(path, "UPDATE Misc SET CoPref5 = X'04000000' WHERE recordType = 2");
            }

            // The third argument changes the foreign-currency result: when true, the file yields
            // the default code and Normal, and when false it yields Advanced and MultiCurrency.
            using (var upgrader = new Upgrader(new Version(1, 0), 0, allowMulticurrency))
            {
                Assert.Equal(foreignCurrency, upgrader.IsMultiCurrencyProduct(path));
                Assert.Equal(code, upgrader.GetProductCode(path, out var highLevel, out var found));
                // Across the three rows, highLevel is true exactly when the code is Advanced.
                Assert.Equal(code == ProductCode.Advanced, highLevel);
                Assert.Equal(feature, found);
            }
        }

        [Theory]
        [InlineData("GetCompanyName")]
        [InlineData("GetSerialNumber")]
        [InlineData("IsMultiCurrencyProduct")]
        [InlineData("GetProductCode")]
        [InlineData("GetCdfid")]
        [InlineData("GetCurrentUserDetails")]
        [InlineData("MYOLoginVerifier")]
        public void FileReaders_RefuseAMissingOrReadOnlyFile(string reader)
        {
            var path = SampleCompany.Create();
            using (var upgrader = new Upgrader(new Version(1, 0)))
            {
                // The reader call is wrapped once so the same call can be tried on the read-only
                // file and then on the missing one.
                Action read = () =>
                {
                    switch (reader)
                    {
                        case "GetCompanyName": upgrader.GetCompanyName(path); break;
                        case "GetSerialNumber": upgrader.GetSerialNumber(path); break;
                        case "IsMultiCurrencyProduct": upgrader.IsMultiCurrencyProduct(path); break;
                        case "GetProductCode": upgrader.GetProductCode(path, out _); break;
                        case "GetCdfid": upgrader.GetCdfid(path); break;
                        case "GetCurrentUserDetails": upgrader.GetCurrentUserDetails(SampleCompany.Source(path), out _, out _); break;
                        default: upgrader.MYOLoginVerifier(SampleCompany.Source(path), "Administrator", Secure("secret")); break;
                    }
                };
                File.SetAttributes(path, FileAttributes.ReadOnly);
                Assert.Equal(ExceptionCodes.ReadOnlyFileNoMigrate, Assert.Throws<HuxleyUpgraderException>(read).ExceptionCode);
                // The read-only case comes first because it needs the file to exist. The attribute
                // is cleared before deleting, because File.Delete refuses a read-only file.
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
                Assert.Equal(ExceptionCodes.InvalidSourcePremierFile, Assert.Throws<HuxleyUpgraderException>(read).ExceptionCode);
            }
        }

        [Fact]
        public void CleanUp_DeletesTheDatabaseAndThePremierTempFile()
        {
            var path = SampleCompany.Create();
            var folder = Path.GetDirectoryName(path);
            // The upgrader is not held in using here; Dispose is called by hand so the helper
            // state can be checked straight after.
            var upgrader = new Upgrader(new Version(1, 0));
            Initialise(upgrader, SampleCompany.Source(path));
            upgrader.Dispose();
            Assert.Null(UpgradeVersionLegacyToV1Helper.ItemTypeMap);

            var box = Path.Combine(folder, "Sample.box");
            File.WriteAllText(box, "");
            // Removes the source file and its .box companion. The second call, with both files
            // already gone, must not throw.
            Upgrader.DeletePremierTempDataFile(path);
            Assert.False(File.Exists(path) || File.Exists(box));
            Upgrader.DeletePremierTempDataFile(path);

            var target = new RepositoryDetails { Location = folder, Name = "Migrated" };
            // DbCeManager creates Migrated.myox in the folder and DeleteDatabase removes it. The
            // repeated call, with nothing left to delete, must not throw either.
            new DbCeManager(target, true, new Version(1, 0), 0).CreateDatabase();
            Upgrader.DeleteDatabase(target);
            Assert.False(File.Exists(Path.Combine(folder, "Migrated.myox")));
            Upgrader.DeleteDatabase(target);
        }
    }
}
