/*
 * Copies legacy superannuation fund rows into the destination table, taking contract, PAYE and
 * member numbers from a linked alpha-file row. Migrate first loads the whole alpha table into a
 * handle. Then, inside an identity-insert scope that keeps the legacy record IDs, it resolves each
 * row's alphaInfo link, inserts the fund and reports progress. If a link points to a missing alpha
 * row, a warning is logged and the fund is still inserted with empty numbers.
 */
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.Utilities.General;
using Huxley.VersionIndependent.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SuperannuationFundTableMigrateStep : MigrateStep
    {
        private readonly DataSets.SuperFundDataSetTableAdapters.SuperannuationFundTableAdapter _superFundAdapter;
        /// <summary>
        /// Filled only when Migrate runs, so lookups through its Target depend on the Attach call
        /// having happened first.
        /// </summary>
        private readonly DisposableHandle<AlphaFileDataSet.AlphaFileDataTable> _alphaTableHandle = new();
        private const string DESC = "textInfo[V]";

        public SuperannuationFundTableMigrateStep(PrmTableDataAccessor tableAccessor,
            IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _superFundAdapter = new DataSets.SuperFundDataSetTableAdapters.SuperannuationFundTableAdapter
            {
                Connection = DestDbCeConnection
            };

            EventDetails.StepDescription = "Superannuation Fund Table";
        }

        protected override void Migrate()
        {
            var recordsUpdated = 0;
            // The whole alpha table is loaded once, so each row's lookup is an in-memory find by
            // record ID.
            _alphaTableHandle.Attach(AlphaTableAdapter.GetData());

            //eventhough the recordID data setting is set to true, we needed the below to insert records with the ID
            using (new AutoIdentityInsertEnabler(_superFundAdapter.Adapter.TableMappings[0].DataSetTable,
                DestDbCeConnection))
            {
                foreach (var row in PrmTableAccessor.DataRows)
                {
                    var recordId = (int) row[REC_ID];
                    var desc = (string) row[DESC];
                    var contractNo = string.Empty;
                    var payeNo = string.Empty;
                    var memberNo = string.Empty;
                    // A null link leaves all three numbers as empty strings and logs no warning.
                    var alphaFkId = (int?) row["alphaInfo"];
                    // Never assigned, so every fund is inserted with a null value in this
                    // position.
                    int? orgId = null;

                    if (alphaFkId != null)
                    {
                        var alphaRow = _alphaTableHandle.Target.FindByRecordID(alphaFkId.Value);
                        
                        if (alphaRow != null)
                        {
                            contractNo = alphaRow.AlphaInfo01;
                            payeNo = alphaRow.AlphaInfo04;
                            memberNo = alphaRow.AlphaInfo05;
                        }
                        else
                        {
                            // The warning records the missing alpha ID, not the fund's own record
                            // ID.
                            UpgradeLogging.WarningList.Add("Missing AlphaFK for RecordId :" + alphaFkId.Value);
                        }
                    }

                    // The description has its trailing nul characters removed, and the literal
                    // false goes into the same position for every row.
                    _superFundAdapter.Insert(recordId, desc.TrimEnd('\0'),
                        contractNo, payeNo, memberNo, false, orgId);
                    recordsUpdated++;
                    EventDetails.CurrentStepItemNumber = recordsUpdated;
                    UpgraderStatusChanged();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _superFundAdapter.Dispose();
            }
        }
    }
}
