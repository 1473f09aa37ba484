/*
 * Copies each text record from the source table reader into the SaleAndPurchaseText table of the
 * destination database. Each record's alpha field is split into seven NUL-separated parts. The
 * first six parts are trimmed and inserted under the record's own id, and the parent pointer goes
 * into one of two columns depending on the parent file number. Progress is reported after every
 * row, and the table adapter is released when the step is disposed.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SaleAndPurchaseTextMigrateStep : MigrateStep 
    {
        private const string PARENT_PTR = "parentPtr";
        private const string ALPHA_INFO_V = "alphaInfo[V]";

        private readonly SaleAndPurchaseTextTableAdapter _adpSaleAndPurchaseText;

        public SaleAndPurchaseTextMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber) 
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // The adapter shares the step's destination connection, so its inserts go to the same
            // database that is handed to the enabler in Migrate.
            _adpSaleAndPurchaseText = new SaleAndPurchaseTextTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "SaleAndPurchaseText Table";
        }

        protected override void Migrate()
        {
            // The destination table name is taken from the adapter's first table mapping, and that
            // name is what AutoIdentityInsertEnabler receives.
            var dataSetTableName = _adpSaleAndPurchaseText.Adapter.TableMappings[0].DataSetTable;
            int numOfLinesMigrated = 0;
            // All inserts run inside this using scope, which keeps the enabler alive for the whole
            // loop and disposes it when the loop ends or throws.
            using (new AutoIdentityInsertEnabler(dataSetTableName, DestDbCeConnection))
            {
                foreach (var dataRow in PrmTableAccessor.DataRows)
                {
                    // The counter is raised before the insert, so the value reported after it is
                    // the 1-based position of the row just written.
                    numOfLinesMigrated++;
                    int ipTextPtr = (int)dataRow[REC_ID];
                    short recordType = (short)dataRow[REC_TYPE];
                    short parentFile = (short)dataRow["parentFile"];
                    int? parentPtr = (int?)dataRow[PARENT_PTR];
                    // For example, "A  \0B\0\0\0\0\0" splits into seven parts, which are stored as
                    // "A", "B" and four empty strings.
                    var textparts = ((string)dataRow[ALPHA_INFO_V]).Split('\0');
                    // Any other count of parts, such as six or eight, aborts the whole migration
                    // with an exception rather than skipping the row.
                    if (textparts.Length != 7)
                    {
                        throw new HuxleyUpgraderException(ExceptionCodes.EmbeddedTextLineNotCorrectLength, "Missing fields in IPTextFile AlphaInfo field");
                    }
                    // With parent file 15 the pointer goes into the third Insert argument and the
                    // fourth is null. For any other file the two are swapped, while the two zero
                    // arguments stay the same in both branches.
                    if (parentFile == 15)
                    {
                        _adpSaleAndPurchaseText.Insert(ipTextPtr,
                                                        recordType,
                                                        parentPtr,
                                                        null,
                                                        0,
                                                        0,
                                                        textparts[0].TrimEnd(),
                                                        textparts[1].TrimEnd(),
                                                        textparts[2].TrimEnd(),
                                                        textparts[3].TrimEnd(),
                                                        textparts[4].TrimEnd(),
                                                        textparts[5].TrimEnd());
                    }
                    else
                    {
                        _adpSaleAndPurchaseText.Insert(ipTextPtr,
                                                        recordType,
                                                        null,
                                                        parentPtr,
                                                        0,
                                                        0,
                                                        textparts[0].TrimEnd(),
                                                        textparts[1].TrimEnd(),
                                                        textparts[2].TrimEnd(),
                                                        textparts[3].TrimEnd(),
                                                        textparts[4].TrimEnd(),
                                                        textparts[5].TrimEnd());
                    }

                    // Progress is set only after a successful insert, so a row that throws is
                    // never reported.
                    EventDetails.CurrentStepItemNumber = numOfLinesMigrated;
                    UpgraderStatusChanged();
                }
            }
        }

        protected override void Dispose(bool disposing) 
        {
            base.Dispose(disposing);
            if (disposing)
            {
                (_adpSaleAndPurchaseText).Dispose();
            }
        }
    }
}
