using VALNEVIK.Huxley.UpgradeUtility.DataSets.ReferralSourceDataSetTableAdapters;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Referral source table migration step
    /// </summary>
    class ReferralSourceTableMigrateStep : MigrateStep
    {
        #region Constants and Readonlies

        private readonly ReferralSourceTableAdapter _referralSourceTableAdapter;

        //PRM Column Names
        private const string DESC = "textInfo[V]";

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the ReferralSourceTableMigrateStep class.
        /// </summary>
        /// <param name="tableAccessor"></param>
        /// <param name="repositoryDetails"></param>
        /// <param name="stepNumber"></param>
        public ReferralSourceTableMigrateStep(PrmTableDataAccessor tableAccessor,
                                           IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _referralSourceTableAdapter = new ReferralSourceTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            // Sets the step description for the UI
            EventDetails.StepDescription = "Referral Source Table";
        }

        #endregion

        #region Methods

        protected override void Migrate()
        {
            int count = 0;

            //Get the Table name and column name for identity insert
            string dataTable =
                    _referralSourceTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Identity insert keeps the old record id as the referral source id, so references to
            // it stay valid.
            using (new AutoIdentityInsertEnabler(dataTable, DestDbCeConnection))
            {
                foreach (PrmDataRow row in PrmTableAccessor.DataRows)
                {
                    //referral source id
                    int id = (int)row[REC_ID];

                    //Extract the description from prm file
                    //remove null characters from tail
                    string description = (string)row[DESC];

                    // Insert data into destination database
                    _referralSourceTableAdapter.Insert(id, description.TrimEnd('\0'));
                    // Progress counts every source row, because all rows are inserted.
                    count++;
                    EventDetails.CurrentStepItemNumber = count;
                    UpgraderStatusChanged();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _referralSourceTableAdapter.Dispose();
            }
        }

        #endregion
    }
}
