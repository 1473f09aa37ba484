// Stand-in for Verify.exe, the external program that checks a Premier data file before it is
// migrated. Called as `Verify.exe "<file> /logdir[<folder>]"`: opens the file through the Premier
// reader stand-in, reads its FileVersion and every table, and writes VERIFY_SUCCESSED or the faults
// to VerifyData.log in the log folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Huxley.VersionIndependent.PrmReader.Tables;
using Mono.Data.Sqlite;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace Verify
{
    static class Program
    {
        const string LogDirSwitch = " /logdir[";

        static int Main(string[] args)
        {
            var line = string.Join(" ", args);
            var at = line.LastIndexOf(LogDirSwitch, StringComparison.Ordinal);
            if (at < 0)
            {
                Console.Error.WriteLine("usage: Verify.exe \"<file> /logdir[<folder>]\"");
                return 2;
            }
            var path = line.Substring(0, at);
            var logDir = line.Substring(at + LogDirSwitch.Length).TrimEnd(']');

            var faults = VerifyFile(path);
            File.WriteAllText(Path.Combine(logDir, "VerifyData.log"),
                faults.Count == 0 ? "VERIFY_SUCCESSED" + Environment.NewLine : string.Join(Environment.NewLine, faults) + Environment.NewLine);
            return faults.Count == 0 ? 0 : 1;
        }

        static List<string> VerifyFile(string path)
        {
            var faults = new List<string>();
            try
            {
                using (var superFile = CSuperFile.CreateSuperFile(path))
                {
                    superFile.Open();
                    foreach (var table in TableNames(path).Where(t => t != "FileVersion"))
                    {
                        var fileId = PrmTables.Files.Where(id => PrmTables.TableName(id) == table).Cast<eFileID?>().FirstOrDefault();
                        if (fileId == null)
                        {
                            faults.Add(table + ": not a Premier file");
                            continue;
                        }
                        try
                        {
                            using (var accessor = new PrmTableDataAccessor(fileId.Value, superFile))
                            {
                                foreach (var row in accessor.DataRows)
                                {
                                    if (!(row[PrmTableDataAccessor.REC_ID] is int) || !(row[PrmTableDataAccessor.REC_TYPE] is short))
                                    {
                                        faults.Add(table + ": a record without recordID or recordType");
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            faults.Add(table + ": " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                faults.Add(ex.Message);
            }
            return faults;
        }

        static List<string> TableNames(string path)
        {
            using (var connection = new SqliteConnection("Data Source=" + path + ";Read Only=True;FailIfMissing=True"))
            using (var command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    var names = new List<string>();
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                    return names;
                }
            }
        }
    }
}
