/*
 * Registers the data file information step. Migrate writes no rows and only reports a single
 * progress item so that the step counts as finished. The version info adapter is bound to the
 * destination connection and released in Dispose after the base class.
 */
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.DbVersionInfoDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class DbInformationMigrateStep : MigrateStep
    {
        private readonly DbVersionInfoTableAdapter _dbVersionInfoTableAdapter;

        public DbInformationMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            :base(tableAccessor, repositoryDetails, stepNumber)
        {
            _dbVersionInfoTableAdapter = new DbVersionInfoTableAdapter()
                                             {Connection = DestDbCeConnection};
            EventDetails.StepDescription = "Data file Information";
        }

        protected override void Migrate()
        {
            int newRecCount = 0;

            // presently we never update any rows

            ++newRecCount;
            // newRecCount is always 1 at this point, so progress shows exactly one item.
            EventDetails.CurrentStepItemNumber = newRecCount;
            UpgraderStatusChanged();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if(disposing)
            {
                _dbVersionInfoTableAdapter.Dispose();
            }
        }
    }
}
