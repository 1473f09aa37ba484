/*
 * Checks that UpgradeLogging writes its migration log and card detail file into a temp folder and
 * then resets them. Warnings and card lines are added through static lists, and the static log
 * calls write into the file named by the instance built in the same test. Because this state is
 * shared, the class joins the non-parallel UpgradeUtility collection. The first test walks through
 * each outcome and the reset; the second shows that a deleted log file is written again.
 */
using System;
using System.IO;
using VALNEVIK.Huxley.UpgradeUtility;
using Xunit;

namespace UpgradeUtility.Tests
{
    /// <summary>
    /// Shares the collection defined beside UpgradeUtilityTests, so these tests never run beside
    /// other tests that use the same static lists.
    /// </summary>
    [Collection("UpgradeUtility")]
    public class UpgradeLoggingTests
    {
        /// <summary>
        /// Each test instance gets its own folder and uses it for both constructor folders, so logs
        /// and card files from different tests stay apart.
        /// </summary>
        readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Returns an exception that has really been thrown and caught, so it carries a stack trace
        /// like any exception the log calls get in use.
        /// </summary>
        static Exception Thrown(string message)
        {
            try
            {
                throw new InvalidOperationException(message);
            }
            catch (Exception e)
            {
                return e;
            }
        }

        [Fact]
        public void UpgradeLogging_WritesAndResetsTheLogAndCardDetails()
        {
            var log = new UpgradeLogging(_folder, _folder);
            Assert.Equal(Path.Combine(_folder, "MigrationLog.txt"), log.LogFilePath);
            // AddWarning formats like string.Format, so the log later shows this as '2 lines
            // dropped' under Warning1.
            UpgradeLogging.AddWarning("{0} lines dropped", 2);
            UpgradeLogging.CreditCardList.Add("Bob,C1,Visa,4111,12/20,Bob Smith");

            // With a warning pending, success is logged as success with warnings. LogEnabled is
            // still false after this entry and becomes true once the warning, error and
            // verification entries have followed.
            Assert.True(log.LogUpgradeSuccess(true, "Sample.myo", "start"));
            Assert.False(log.LogEnabled);
            Assert.True(UpgradeLogging.LogUpgradeWarning(true, "Sample.myo", "start"));
            Assert.True(UpgradeLogging.LogUpgradeError(true, "Sample.myo", Thrown("step failed"), "start"));
            Assert.True(UpgradeLogging.LogVerificationError(true, Thrown("bad file"), "start"));
            Assert.True(log.LogEnabled);
            // The base name sets the card file name: 'Sample' gives Sample_CrdtCrdDetails.txt in
            // the data folder, with a header line written before the listed cards.
            log.SetCreditCardFilePath("Sample");
            Assert.True(log.WriteCreditCardDetail());

            var text = File.ReadAllText(log.LogFilePath);
            foreach (var line in new[] { "Success: with warning messages", "- Warning1  : 2 lines dropped", "Successful: Migration passed with warnings",
                "Unsuccessful: Migration failure", "Error         : step failed", "Unsuccessful: Verification failure", "Error         : bad file" })
            {
                Assert.Contains(line, text);
            }
            Assert.Equal(new[] { "Card Name,Card ID,Payment Method,Debit/Credit Card Number,Expiry Date,Name On Card", "Bob,C1,Visa,4111,12/20,Bob Smith" },
                File.ReadAllLines(Path.Combine(_folder, "Sample_CrdtCrdDetails.txt")));

            // ResetLog clears LogEnabled and both static lists. A new instance's success entry,
            // with no warnings left, then leaves a log that starts with a plain 'Success:' line,
            // so the earlier text is gone.
            log.ResetLog();
            Assert.False(log.LogEnabled);
            Assert.Empty(UpgradeLogging.WarningList);
            Assert.Empty(UpgradeLogging.CreditCardList);
            new UpgradeLogging(_folder, _folder).LogUpgradeSuccess(true, "Other.myo", "start");
            Assert.StartsWith("Success: " + Environment.NewLine, File.ReadAllText(log.LogFilePath));

            // The card details folder is missing: nothing is written, and nothing thrown.
            log.SetDataFileDirectory(Path.Combine(_folder, "Missing"));
            log.SetCreditCardFilePath("Sample");
            Assert.False(log.WriteCreditCardDetail());
        }

        [Fact]
        public void LogUpgradeError_WritesAgainAfterTheLogIsDeleted()
        {
            var log = new UpgradeLogging(_folder, _folder);
            // The log is deleted after construction, so the error entry below has to create the
            // file again.
            File.Delete(log.LogFilePath);
            Assert.True(UpgradeLogging.LogUpgradeError(true, "Sample.myo", Thrown("step failed"), "start"));
            Assert.Contains("step failed", File.ReadAllText(log.LogFilePath));
        }
    }
}
