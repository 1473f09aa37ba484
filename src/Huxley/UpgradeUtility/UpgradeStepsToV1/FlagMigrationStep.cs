/*
 * Writes two flag entries into the company property table of the destination database. Each has
 * record type eFlags, its sixth argument set to true and its other value arguments null.
 * InitialiseStep reports zero items and ProcessStep raises no progress updates, so this step adds
 * nothing to the progress count.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using ADO;
    using API.Upgrader;
    using DataSets;
    using DataSets.CompanyPropertyDataSetTableAdapters;

    internal class FlagMigrationStep : UpgradeStep
    {
        private CompanyPropertyTableAdapter _companyPropertyTableAdaptor;

        /// <summary>
        /// Creates a new instance of FlagMigrationStep
        /// </summary>
        public FlagMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Company Property";
        }

        /// <summary>
        /// Executed during startup of UpgradeStep
        /// </summary>
        public override int InitialiseStep()
        {
            return 0;
        }

        /// <summary>
        /// Executes the upgrade step.
        /// </summary>
        protected override void ProcessStep()
        {
            // A fresh adapter is created and disposed within this call, and it is bound to the
            // destination connection before any insert.
            using (CompanyPropertyTableAdapter companyPropertyTableAdapter = new CompanyPropertyTableAdapter())
            {
                companyPropertyTableAdapter.Connection = this.DestDbCeConnection;

                companyPropertyTableAdapter.Insert(
                  (int)eCompanyPropertyRecordType.eFlags,
                  "MigratedFromV19",
                  null,
                  null,
                  null,
                  true,
                  null,
                  null);

                // The second flag is written the same way; if the first insert throws, it is not
                // attempted.
                companyPropertyTableAdapter.Insert(
                  (int)eCompanyPropertyRecordType.eFlags,
                  "ShowV19MigrationMessage",
                  null,
                  null,
                  null,
                  true,
                  null,
                  null);
            }
        }


    }
}
