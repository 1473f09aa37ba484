/*
 * Drops the temporary migration tables through DbCeManager as a one-item step, and reports
 * progress once the drop returns.
 */
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    // drop temporary tables
    internal class DbDropTempMigratorTables : UpgradeStep
    {
        public DbDropTempMigratorTables(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Dropping Temporary Migration Tables";
            EventDetails.UpgradeStepType = StepType.Other;
            // ProcessStep works through a DbCeManager built from the repository details and never
            // uses DestDbCeConnection, so OpenSqlConnection is switched off for this step.
            OpenSqlConnection = false;
        }

        public override int InitialiseStep()
        {
            return 1;
        }

        protected override void ProcessStep()
        {
            var dbManager = new DbCeManager(DestRepositoryDetails);
            dbManager.DropTempTables();
            EventDetails.CurrentStepItemNumber = 1; // always 1 step
            UpgraderStatusChanged();
        }
    }
}
