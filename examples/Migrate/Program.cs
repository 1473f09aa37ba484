/*
 * Builds or locates a Premier company file, then runs the upgrade library on it to produce a new
 * company database in the destination folder. Main checks the two arguments and turns a sample
 * folder into a file with BuildSample. It then describes the source and target as
 * RepositoryDetails that share the file's base name, and prints progress from OnStatusChanged. It
 * opens a session for the file's current user and calls Initiliase before Upgrade. The exit code
 * is 2 for bad usage, 1 for a failed migration and 0 on success.
 */
using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.UpgradeUtility;

namespace Migrate
{
    /// <summary>
    /// Does the host's part of a migration: Migrate.exe &lt;Premier file (.myo) or the Sample folder&gt; &lt;destination folder&gt;.
    /// A folder of .sql files (examples/Migrate/Sample) is first built into Sample.myo in the destination folder.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Migrate.exe <Premier file (.myo) or sample folder> <destination folder>");
                return 2;
            }

            var destination = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(destination);
            // Directory.Exists picks the case: an existing folder is built into Sample.myo, and
            // any other argument, even a path that does not exist, is taken as the Premier file
            // itself.
            var premierFile = Directory.Exists(args[0]) ? BuildSample(args[0], destination) : Path.GetFullPath(args[0]);
            var source = new RepositoryDetails { IsLegacyRepository = true, Location = Path.GetDirectoryName(premierFile), Name = Path.GetFileName(premierFile) };
            var target = new RepositoryDetails { Location = destination, Name = Path.GetFileNameWithoutExtension(premierFile) };
            var log = new UpgradeLogging(destination, source.Location);
            // The start time is taken before the upgrade, so the success, warning and error log
            // calls all record when the run began.
            var startTime = DateTime.Now.ToString();

            using (var upgrader = new UpgradeUtility(new Version(1, 0)))
            {
                upgrader.OnStatusChanged += (sender, e) =>
                {
                    var details = e.UpgraderEventDetails;
                    Console.WriteLine(details.IsNewStep
                        ? $"Step {details.CurrentStepNumber}: {details.StepDescription}"
                        : $"    {details.CurrentStepItemNumber} of {details.TotalStepItems}");
                };
                try
                {
                    // The host runs the migration as the file's current user, in a session of its own.
                    upgrader.GetCurrentUserDetails(source, out var userName, out var userId);
                    // userId ?? 0 falls back to 0 when the file reports no current user id, and a
                    // new Guid gives this run a session of its own.
                    UserSessionMigrationContext.Initialise(userId ?? 0, userName, Guid.NewGuid());
                    // By the interface's parameter names, this sets the region to Australia,
                    // allows an existing database to be overwritten, exports credit card details
                    // and passes version 19.5.
                    var steps = upgrader.Initiliase(source, target, ComplianceRegion.Australia, true, true, 19, 5);
                    Console.WriteLine($"{steps} steps");
                    upgrader.Upgrade();
                }
                catch (Exception e)
                {
                    // The error is logged and 1 returned inside the using block, so the upgrader
                    // is disposed and the success logging below never runs.
                    UpgradeLogging.LogUpgradeError(true, source.Name, e, startTime);
                    Console.Error.WriteLine("Migration failed: " + e.Message + " (log: " + log.LogFilePath + ")");
                    return 1;
                }
            }

            log.LogUpgradeSuccess(true, source.Name, startTime);
            UpgradeLogging.LogUpgradeWarning(true, source.Name, startTime);
            Console.WriteLine("Log: " + log.LogFilePath);
            Console.WriteLine("New database: " + Path.Combine(target.Location, target.Name + ".myox"));
            return 0;
        }

        private static string BuildSample(string sampleFolder, string destination)
        {
            var path = Path.Combine(destination, "Sample.myo");
            // File.Delete does not fail when Sample.myo is absent; removing an earlier copy means
            // the scripts always run against an empty database.
            File.Delete(path);
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                // The ordinal sort runs scripts in a fixed name order, for example 01_schema.sql
                // before 02_data.sql; note that 10.sql sorts before 2.sql.
                foreach (var script in Directory.GetFiles(sampleFolder, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
                {
                    using (var command = new SqliteCommand(File.ReadAllText(script), connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }

            return path;
        }
    }
}
