/*
 * Moves contact log rows into the destination table, keeping each source record id by inserting
 * inside an AutoIdentityInsertEnabler scope. Rows with no card id are dropped with a warning. For
 * the rest, the two note texts are looked up in the base class's alpha file table through
 * notesPtr. Dates outside the range accepted by UpgradeLogging.ValidateDateTimeLimit are replaced
 * with UpgradeLogging.DateMin, and a warning is logged. The progress counter on EventDetails goes
 * up for every source row, dropped or not.
 */
using System;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ContactLogDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ContactLogTableMigrateStep : MigrateStep
    {
        private readonly ContactLogTableAdapter _contactLogTableAdapter;

        // Column names
        private const String WHAT_CARD = "whatCard";
        private const String LOG_DATE = "logDate";
        private const String LOG_TIME = "logTime";
        private const String NEXT_CONTACT = "nextContact";
        private const String NOTES_PTR = "notesPtr";


        public ContactLogTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, Int32 stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _contactLogTableAdapter = new ContactLogTableAdapter() { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Contact Log Table";
        }

        protected override void Migrate()
        {
            // Reset here because the counter is incremented directly at the end of each pass, not
            // set from a local.
            EventDetails.CurrentStepItemNumber = 0;

            // This has to be a string, assignment to String invoke an implicit cast operator.
            String tableName = _contactLogTableAdapter.Adapter.TableMappings[0].DataSetTable;
            // Read once from the base class and reused for every lookup in the loop.
            AlphaFileDataSet.AlphaFileDataTable alphaTable = AlphaDataTable;

            using (new AutoIdentityInsertEnabler(tableName, DestDbCeConnection))
            {
                foreach (PrmDataRow srcRow in PrmTableAccessor.DataRows)
                {
                    var recordId = (Int32)srcRow[REC_ID];
                    var cardId = (Int32?)srcRow[WHAT_CARD];
                    var notesPtr = (Int32?)srcRow[NOTES_PTR];
                    // Notes stay empty when notesPtr is null or no alpha row has that id.
                    var note1 = String.Empty;
                    var note2 = String.Empty;
                    if (cardId != null)
                    {
                        if (notesPtr != null)
                        {
                            // contact log 'Note' is using the Alpha File information fields now use header and body
                            // Look up the notes text in the alpha file based on notesPtr.
                            AlphaFileDataSet.AlphaFileRow alphaRow = alphaTable.FindByRecordID((Int32)notesPtr);
                            if (alphaRow != null)
                            {
                                note1 = alphaRow.AlphaInfo01;
                                note2 = alphaRow.AlphaInfo02;
                            }
                        }
                        // Unboxed as non-nullable, so a null log date throws here.
                        var logDate = (DateTime)srcRow[LOG_DATE];
                        if (!UpgradeLogging.ValidateDateTimeLimit(logDate))
                        {
                            // The row is kept with the substituted date, not dropped.
                            logDate = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("ContactLogID: " + recordId + " logDate date is out of range. Set to 1Jan1753.");
                        }

                        var logTime = (Int32)srcRow[LOG_TIME];
                        var nextContact = (DateTime?)srcRow[NEXT_CONTACT];
                        // A null nextContact skips the check and is inserted as null.
                        if (nextContact != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)nextContact))
                        {
                            nextContact = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("ContactLogID: " + recordId + " nextContact date is out of range. Set to 1Jan1753.");
                        }

                        // The cast is safe because this branch runs only when cardId is not null.
                        _contactLogTableAdapter.Insert(recordId, (Int32)cardId, note1, note2, logDate, logTime, nextContact);
                    }
                    else
                    {
                        // The row is skipped, but it still counts toward the progress number
                        // below.
                        UpgradeLogging.AddWarning("ContactLog with RecordId {0} is removed due to missing CardId.", recordId);
                    }
                    EventDetails.CurrentStepItemNumber++;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// Disposes the base first, then the adapter when disposing is true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (disposing)
                _contactLogTableAdapter.Dispose();
        }
    }
}
