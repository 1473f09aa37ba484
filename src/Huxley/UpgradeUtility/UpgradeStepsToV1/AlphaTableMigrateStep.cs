/*
 * Copies alpha records from a PRM source table into the destination AlphaFile table and then
 * indexes that table. For each source row, Migrate splits the alphaInfo[V] field on '\0' into a
 * fixed 27-slot array. It pads or truncates the pieces to fit and logs a warning when the count
 * differs. It then inserts the record id, type, parent pointer, parent file and the trimmed
 * strings. Progress is reported after every row, and the two indexes are created only once the
 * loop finishes.
 */
using System;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class AlphaTableMigrateStep : MigrateStep
    {
        private readonly AlphaFileTableAdapter _alphaFileTableAdapter;
        private const int NUM_ALPHA_STRINGS = 27;

        public AlphaTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base (tableAccessor, repositoryDetails, stepNumber)
        {
            _alphaFileTableAdapter = new AlphaFileTableAdapter {Connection = DestDbCeConnection};

            EventDetails.StepDescription = "Alpha Table";
        }

        protected override void Migrate()
        {
            var tableName = _alphaFileTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var rowsMigrated = 0;
            
            using (new AutoIdentityInsertEnabler(tableName, DestDbCeConnection))
            {
                foreach (var row in PrmTableAccessor.DataRows)
                {
                    // Every slot starts as an empty string, so short inputs leave no null entries
                    // for the TrimEnd calls below.
                    var alphaStrings = new string[NUM_ALPHA_STRINGS];
                    for (var index = 0; index < NUM_ALPHA_STRINGS; ++index)
                    {
                        alphaStrings[index] = string.Empty;
                    }

                    var sourceStrings = ((string) row["alphaInfo[V]"]).Split('\0');

                    // Example: 20 pieces fill slots 0 to 19, slots 20 to 26 stay empty, and a
                    // warning reports Length :20; the row is still inserted.
                    if (sourceStrings.Length < NUM_ALPHA_STRINGS)
                    {
                        for (var index = 0; index < sourceStrings.Length; ++index)
                        {
                            alphaStrings[index] = sourceStrings[index];
                        }
                        UpgradeLogging.WarningList.Add("AlphaInfos for Id:" +
                                                       ((int) row[REC_ID]).ToString() +
                                                       " has less than expected length (27). Length :" +
                                                       sourceStrings.Length.ToString());
                    }
                    else
                    {
                        // Pieces past the 27th are dropped after a warning, so a 30-piece value
                        // keeps pieces 0 to 26; an exact count of 27 takes this branch with no
                        // warning.
                        if (sourceStrings.Length > NUM_ALPHA_STRINGS)
                        {
                            UpgradeLogging.WarningList.Add("AlphaInfos for Id:" +
                                                           ((int) row[REC_ID]).ToString() +
                                                           " exceeded the expected string length (27). Length :" + sourceStrings.Length.ToString());
                        }

                        for (var index = 0; index < NUM_ALPHA_STRINGS; ++index)
                        {
                            alphaStrings[index] = sourceStrings[index];
                        }
                    }

                    // A null reference here becomes parent pointer 0 through GetValueOrDefault;
                    // parentFile has no such fallback and must be a boxed short.
                    var parentPtr = ((int?) row["parentPtr"]).GetValueOrDefault();
                    var parentFile = (short) row["parentFile"];

                    // The record id and type come from the base step's REC_ID and REC_TYPE columns
                    // and are unboxed as int and short, so any other stored type fails the cast.
                    _alphaFileTableAdapter.Insert((int) row[REC_ID],
                                                  (short) row[REC_TYPE],
                                                  parentPtr,
                                                  parentFile,
                                                  alphaStrings[0].TrimEnd(),
                                                  alphaStrings[1].TrimEnd(),
                                                  alphaStrings[2].TrimEnd(),
                                                  alphaStrings[3].TrimEnd(),
                                                  alphaStrings[4].TrimEnd(),
                                                  alphaStrings[5].TrimEnd(),
                                                  alphaStrings[6].TrimEnd(),
                                                  alphaStrings[7].TrimEnd(),
                                                  alphaStrings[8].TrimEnd(),
                                                  alphaStrings[9].TrimEnd(),
                                                  alphaStrings[10].TrimEnd(),
                                                  alphaStrings[11].TrimEnd(),
                                                  alphaStrings[12].TrimEnd(),
                                                  alphaStrings[13].TrimEnd(),
                                                  alphaStrings[14].TrimEnd(),
                                                  alphaStrings[15].TrimEnd(),
                                                  alphaStrings[16].TrimEnd(),
                                                  alphaStrings[17].TrimEnd(),
                                                  alphaStrings[18].TrimEnd(),
                                                  alphaStrings[19].TrimEnd(),
                                                  alphaStrings[20].TrimEnd(),
                                                  alphaStrings[21].TrimEnd(),
                                                  alphaStrings[22].TrimEnd(),
                                                  alphaStrings[23].TrimEnd(),
                                                  alphaStrings[24].TrimEnd(),
                                                  alphaStrings[25].TrimEnd());
                    

                    rowsMigrated++;
                   
                    // Progress is updated after each insert, so listeners see a running count
                    // starting at 1.
                    EventDetails.CurrentStepItemNumber = rowsMigrated;
                    UpgraderStatusChanged();
                }
            }

            // Both indexes are created after all rows are inserted and after the enabler has been
            // disposed; if any row throws, the loop exits and no index is built.
            ExecuteNonQuery(_alphaFileTableAdapter.Connection, "CREATE INDEX AlphaIndex1 ON AlphaFile (ParentPtr)");
            ExecuteNonQuery(_alphaFileTableAdapter.Connection, "CREATE INDEX AlphaIndex2 ON AlphaFile (ParentFile)");
        }


        protected override void Dispose(bool disposing)
        {
            // The base step is disposed first, and the adapter is released only on a disposing
            // call.
            base.Dispose(disposing);
            if (disposing)
            {
                _alphaFileTableAdapter.Dispose();
            }
        }
    }
}
