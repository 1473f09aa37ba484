/*
 * Adds the foreign-key constraints to the destination database as one upgrade step. ProcessStep
 * builds a DbCeManager from the destination repository details and calls InsertFkConstraints. It
 * then reports item 1 and raises the status change.
 */
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    class DbInsertFKConstraintsUpgradeStep : UpgradeStep
    {
        #region Constructors

        public DbInsertFKConstraintsUpgradeStep(API.Upgrader.IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            this.EventDetails.StepDescription = "Inserting Constraints";
            this.EventDetails.UpgradeStepType = API.Upgrader.StepType.NonDatabaseRelated;
            this.OpenSqlConnection = false;
        }

        #endregion

        #region Indirect bases

        public override int InitialiseStep()
        {
            // Returns one, which matches the single progress update that ProcessStep sends after
            // the constraints are in place.
            return 1;
        }

        protected override void ProcessStep()
        {
            var dbManager = new DbCeManager(this.DestRepositoryDetails);

            dbManager.InsertFkConstraints();

            // Update Progress Bar
            this.EventDetails.CurrentStepItemNumber = 1;
            this.UpgraderStatusChanged();
        }

        #endregion
    }
}
