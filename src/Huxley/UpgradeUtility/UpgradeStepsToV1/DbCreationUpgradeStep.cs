/*
 * Creates the destination SQL CE database as a single upgrade step and reports its progress. The
 * constructor keeps the overwrite flag, product version and feature-set mask, and turns off the
 * base class's SQL connection. ProcessStep passes these values to a DbCeManager, subscribes to its
 * status events and then calls CreateDatabase. Each event from the manager goes to
 * OnDatabaseEvent, which updates the current item number and raises the upgrader status change.
 */
using System;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    class DbCreationUpgradeStep : UpgradeStep
    {
        #region Fields

        private readonly bool _overwriteExistingDb;
        private readonly Version _productVersion;
        private readonly int _featureSetMask;

        #endregion

        #region Constructors

        public DbCreationUpgradeStep(API.Upgrader.IRepositoryDetails repositoryDetails, int stepNumber, bool overwriteExisting, Version productVersion, int featureSetMask)
            : base(repositoryDetails, stepNumber)
        {
            this._overwriteExistingDb = overwriteExisting;
            this.EventDetails.StepDescription = "Creating";
            this.EventDetails.UpgradeStepType = API.Upgrader.StepType.NonDatabaseRelated;
            this.OpenSqlConnection = false;
            this._productVersion = productVersion;
            this._featureSetMask = featureSetMask;
        }

        #endregion

        #region Indirect bases

        public override int InitialiseStep()
        {
            // Returns four. OnDatabaseEvent reports the item numbers that DbCeManager sends during
            // creation.
            return 4;
        }

        protected override void ProcessStep()
        {
            var dbManager = new DbCeManager(this.DestRepositoryDetails, this._overwriteExistingDb, this._productVersion, this._featureSetMask);
            // The handler must be attached before CreateDatabase runs, or the status events raised
            // during creation are never seen.
            dbManager.OnStatusUpdateEvent += new DbCeManager.StatusHandler(this.OnDatabaseEvent);

            // Create new database
            dbManager.CreateDatabase();
        }

        #endregion

        #region Callback handlers

        /// <summary>
        /// Copies the manager's item number into EventDetails before raising the change, so
        /// listeners read the new value.
        /// </summary>
        protected void OnDatabaseEvent(int stepItemNumber)
        {
            this.EventDetails.CurrentStepItemNumber = stepItemNumber;
            this.UpgraderStatusChanged();
        }

        #endregion
    }
}
