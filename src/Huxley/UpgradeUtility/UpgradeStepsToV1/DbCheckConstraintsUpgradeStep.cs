/*
 * Runs a single-item upgrade step that asks DbCeManager to update the identity columns of the
 * destination database, then reports that item as done.
 */
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class DbCheckConstraintsUpgradeStep : UpgradeStep
    {
        public DbCheckConstraintsUpgradeStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Checking Constraints";
            EventDetails.UpgradeStepType = StepType.Other;
        }

        public override int InitialiseStep()
        {
            return 1; // Need single step to update Identity Columns
        }

        protected override void ProcessStep()
        {
            // Progress is set to the one item before the work runs, so the status raised
            // afterwards shows the step as complete.
            EventDetails.CurrentStepItemNumber = 1;
            var dbManager = new DbCeManager(DestRepositoryDetails);
            dbManager.UpdateIdentityColumns(DestDbCeConnection);
            UpgraderStatusChanged();
        }
    }
}
