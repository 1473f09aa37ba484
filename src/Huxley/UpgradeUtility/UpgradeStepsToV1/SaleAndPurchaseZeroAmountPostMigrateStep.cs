/*
 * Upgrade step that finds SaleAndPurchase records with a zero original amount and no migrated
 * event id, then passes each one to a SalePurchaseZeroAmountMigrationTask. InitialiseStep must run
 * first: it prepares the task on the destination connection, collects the record ids and returns
 * how many there are. ProcessStep then loads each record by id, migrates it and reports progress
 * after every record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using SaleAndPurchaseTable = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseDataTable;
using SaleAndPurchaseRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SaleAndPurchaseZeroAmountPostMigrateStep : UpgradeStep
    {
        private readonly SalePurchaseZeroAmountMigrationTask _zeroAmountMigrator;
        /// <summary>
        /// InitialiseStep replaces this with null when no records match, so ProcessStep checks for
        /// null rather than relying on the empty default.
        /// </summary>
        private IEnumerable<int> _saleAndPurchaseIds = Enumerable.Empty<int>();


        public SaleAndPurchaseZeroAmountPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber) : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Zero Amount Sale and Purchases";
            _zeroAmountMigrator = new SalePurchaseZeroAmountMigrationTask();
        }

        #region Overrides of UpgradeStep

        public override int InitialiseStep()
        {
            //Initialise the Migrator
            _zeroAmountMigrator.InitialiseTask(DestDbCeConnection);
            _saleAndPurchaseIds = GetUnMigratedSaleAndPurchaseIdList();

            // Return the number of records to process
            return _saleAndPurchaseIds == null ? 0 : _saleAndPurchaseIds.Count();
        }

        protected override void ProcessStep()
        {
            EventDetails.CurrentStepItemNumber = 0;
            // With nothing to migrate, status is still reported once before returning.
            if (_saleAndPurchaseIds == null)
            {
                UpgraderStatusChanged();
                return;
            }
            foreach (int saleAndPurchaseId in _saleAndPurchaseIds)
            {
                // Each record is fetched fresh by id; a missing record yields null, which is
                // passed to the migrator as is.
                var saleAndPurchaseRow = GetSaleAndPurchaseRowById(saleAndPurchaseId);
                _zeroAmountMigrator.MigrateZeroAmountEvent(saleAndPurchaseRow);

                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        #endregion

        protected IEnumerable<int> GetUnMigratedSaleAndPurchaseIdList()
        {
            var select = "SELECT RecordID FROM SaleAndPurchase WHERE MigratedEventRecordId IS NULL AND OriginalAmount = 0";
            var transactionTable = GetData(DestDbCeConnection, select);

            if (transactionTable != null && transactionTable.Tables[0].Select().Any())
            {
                // The result is a deferred query over rows already fetched. The Count in
                // InitialiseStep and the loop in ProcessStep each sort it again, but neither
                // queries the database.
                return transactionTable.Tables[0].Select().OrderBy(transaction => transaction["RecordID"])
                    .Select(transaction => Convert.ToInt32(transaction["RecordID"]));
            }
            return null;
        }

        protected SaleAndPurchaseRow GetSaleAndPurchaseRowById(int recordId)
        {
            var select = string.Format("SELECT * FROM SaleAndPurchase WHERE RecordId={0}", recordId);
            using (var saleAndPurchase = new SaleAndPurchaseTable())
            {
                HuxleySQLAccess.GetData2(saleAndPurchase, DestDbCeConnection, select);
                // Returns the first matching row, or null if the id no longer exists.
                return saleAndPurchase.FirstOrDefault();
            }
        }

        #region Disposable pattern

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The migrator is disposed only on the explicit dispose path, not when called from a
            // finalizer.
            if (!disposing) return;
            _zeroAmountMigrator.Dispose();
        }

        #endregion
    }
}
