// Stand-in for the Premier upgrader, the external program that UpgradeUtility launches to raise a
// Premier data file older than version 13. Called as `<exe> <file> /output <path> /logdir[<folder>]`:
// copies the file to the output path as version 13.0 and writes UPGRADE_SUCCESSED or the fault to
// UpgraderData.log in the log folder.
using System;
using System.IO;
using Mono.Data.Sqlite;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace PremierUpgrader
{
    static class Program
    {
        const short UpgradedVersion = 13;
        const string OutputSwitch = " /output ";
        const string LogDirSwitch = " /logdir[";

        static int Main(string[] args)
        {
            var line = string.Join(" ", args);
            var output = line.IndexOf(OutputSwitch, StringComparison.Ordinal);
            var logDir = line.LastIndexOf(LogDirSwitch, StringComparison.Ordinal);
            if (output < 0 || logDir < output)
            {
                Console.Error.WriteLine("usage: <file> /output <path> /logdir[<folder>]");
                return 2;
            }
            var source = line.Substring(0, output);
            var target = line.Substring(output + OutputSwitch.Length, logDir - output - OutputSwitch.Length);
            var log = Path.Combine(line.Substring(logDir + LogDirSwitch.Length).TrimEnd(']'), "UpgraderData.log");

            try
            {
                Upgrade(source, target);
            }
            catch (Exception ex)
            {
                File.WriteAllText(log, "Upgrade of " + source + " failed: " + ex.Message + Environment.NewLine);
                return 1;
            }
            File.WriteAllText(log, "UPGRADE_SUCCESSED" + Environment.NewLine);
            return 0;
        }

        static void Upgrade(string source, string target)
        {
            short majorVersion;
            using (var superFile = CSuperFile.CreateSuperFile(source))
            {
                superFile.Open();
                majorVersion = superFile.FileVersion.MajorVersion;
            }
            if (majorVersion >= UpgradedVersion)
            {
                throw new ApplicationException("the file is version " + majorVersion + ", not older than " + UpgradedVersion);
            }

            File.Copy(source, target, true);
            using (var connection = new SqliteConnection("Data Source=" + target + ";FailIfMissing=True"))
            using (var command = new SqliteCommand("UPDATE FileVersion SET MajorVersion = @major, MinorVersion = 0", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("@major", UpgradedVersion);
                command.ExecuteNonQuery();
            }
        }
    }
}
