/*
 * Runs a tax code migration task against the destination database as a standalone step rather than
 * a per-table copy. InitialiseStep must run first so the task receives the connection. ProcessStep
 * then triggers the task's migration event, and Dispose releases the task.
 */
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class TaxCodePostMigrateStep : UpgradeStep
    {
        private readonly TaxCodeMigrationTask _taxCodeMigrator;

        public TaxCodePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            _taxCodeMigrator = new TaxCodeMigrationTask();
            EventDetails.StepDescription = "Processing Tax Code Calculation Method";
        }

        public override int InitialiseStep()
        {
            _taxCodeMigrator.InitialiseTask(DestDbCeConnection);
            // Returns 0 rather than any count from the task.
            return 0;
        }

        protected override void ProcessStep()
        {
            _taxCodeMigrator.MigrateEvent();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _taxCodeMigrator.Dispose();
            }
        }
    }
}
