/*
 * Scans sample company files with MulticurrencyCheck and checks which multicurrency report kinds
 * it counts. Scan builds a check on a file path, runs ScanFile and hands back the check after the
 * using block has disposed it, so each test reads only results the scan already stored. The first
 * test compares a plain sample with a foreign-currency one and matches the kinds in use against
 * the host's enabled feature names. The second adds unknown currency codes, then deletes the file
 * to reach the constructor's failure.
 */
using System;
using System.IO;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.UpgradeUtility.Multicurrency;
using Xunit;

namespace UpgradeUtility.Tests
{
    public class MulticurrencyCheckTests
    {
        static MulticurrencyCheck Scan(string path)
        {
            using (var check = new MulticurrencyCheck(path))
            {
                check.ScanFile();
                // Returning inside the using block runs Dispose before the caller gets the check,
                // so callers may read only what ScanFile left behind, such as Result,
                // CurrencyCodeErrors and TimeTaken.
                return check;
            }
        }

        [Fact]
        public void ScanFile_CountsForeignCurrencyUseThatCannotMigrate()
        {
            var plain = Scan(SampleCompany.Create());
            Assert.False(plain.DetectedTransactionFeatures);
            Assert.All(plain.Result.Values, count => Assert.Equal(0, count));
            Assert.Equal("", plain.CurrencyCodeErrors);

            var foreign = Scan(SampleCompany.Create(foreignCurrency: true));
            Assert.True(foreign.DetectedTransactionFeatures);
            Assert.True(foreign.TimeTaken < 10);
            // Assert.Equal compares the two sequences item by item, so this depends on the order
            // in which Result yields its kinds, not only on which six are counted.
            Assert.Equal(new[] { "PurchaseBillProfessional", "SaleInvItem", "SaleTax", "SpendMoneyTax", "GeneralJournal", "AccountReceivable" },
                foreign.Result.Where(r => r.Value > 0).Select(r => r.Key.ToString()));
            Assert.All(foreign.Result.Values, count => Assert.InRange(count, 0, 1));

            // The host migrates a file only when every kind it uses is enabled; each name is a report kind.
            var enabled = MulticurrencyMigrateV19FilesSettings.GetEnabledFeatureNames();
            Assert.All(enabled, name => Enum.Parse(typeof(MulticurrencyReport), name));
            // Of the six kinds in use, these two are the ones Except finds outside the enabled
            // set, so a file with this sample's foreign-currency data is not migrated.
            Assert.Equal(new[] { "PurchaseBillProfessional", "AccountReceivable" },
                foreign.Result.Where(r => r.Value > 0).Select(r => r.Key.ToString()).Except(enabled));
        }

        [Fact]
        public void ScanFile_ReportsUnknownCurrencyCodesAndAMissingFile()
        {
            var path = SampleCompany.Create(foreignCurrency: true);
            // Adds two currency rows whose codes the check does not recognise; the expected text
            // joins them with a comma and a space in insertion order, and the CurrencyCode count
            // is one per unknown code.
            SampleCompany.Execute(path, "INSERT INTO Currency VALUES (4, 1, CAST('XYZ' AS BLOB), 2, NULL, NULL), (5, 1, CAST('QQQ' AS BLOB), 3, NULL, NULL)");
            var check = Scan(path);
            Assert.Equal("XYZ, QQQ", check.CurrencyCodeErrors);
            Assert.Equal(2, check.Result[MulticurrencyReport.CurrencyCode]);

            File.Delete(path);
            // Once the file is deleted, the constructor itself throws, before any scan runs.
            var e = Assert.Throws<HuxleyUpgraderException>(() => new MulticurrencyCheck(path));
            Assert.Equal(ExceptionCodes.EreportCantDetectMulticurrencyFeatures, e.ExceptionCode);
        }
    }
}
