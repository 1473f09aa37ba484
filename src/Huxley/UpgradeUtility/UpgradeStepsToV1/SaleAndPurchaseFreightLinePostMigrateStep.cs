/*
 * Runs after sale and purchase records have been migrated, handing each migrated record to a
 * freight line migration task in ascending RecordID order. InitialiseStep prepares the task on the
 * destination connection and collects the ids of rows whose MigratedEventRecordId is set. It
 * returns how many there are. ProcessStep creates two indexes on FreightLineTaxInformation, then
 * loads each record by id and passes it to the task, reporting progress after each one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SaleAndPurchaseFreightLinePostMigrateStep : UpgradeStep
    {
        private readonly SalePurchaseFreightLineMigrationTask _freightLineMigrator;
        /// <summary>
        /// Empty rather than null until InitialiseStep runs; it becomes null when InitialiseStep
        /// finds no migrated rows.
        /// </summary>
        private IEnumerable<int> _saleAndPurchaseIds = Enumerable.Empty<int>();

        public SaleAndPurchaseFreightLinePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Sale and Purchases Freight line";
            _freightLineMigrator = new SalePurchaseFreightLineMigrationTask();
        }

        /// <summary>
        /// Returns the number of items ProcessStep will handle, or 0 when no sale or purchase has a
        /// MigratedEventRecordId.
        /// </summary>
        public override int InitialiseStep()
        {
            _freightLineMigrator.InitialiseTask(DestDbCeConnection);

            _saleAndPurchaseIds = GetMigratedSaleAndPurchaseIdList();
            if (_saleAndPurchaseIds == null) return 0;

            return _saleAndPurchaseIds.Count();
        }

        protected override void ProcessStep()
        {
            EventDetails.CurrentStepItemNumber = 0;

            // Returning before the CREATE INDEX statements means the indexes are only created when
            // there are records to process.
            if (_saleAndPurchaseIds == null)
            {
                UpgraderStatusChanged();
                return;
            }

            // The two indexes cover the columns SalesAndPurchaseRecordId and TaxCodeRecordId of
            // FreightLineTaxInformation, and are created before the per-record loop starts.
            ExecuteNonQuery(DestDbCeConnection,
                "CREATE INDEX FreightLineIndex1 ON FreightLineTaxInformation (SalesAndPurchaseRecordId)");

            ExecuteNonQuery(DestDbCeConnection,
                "CREATE INDEX FreightLineIndex2 ON FreightLineTaxInformation (TaxCodeRecordId)");

            // Each id triggers its own single-row query, so rows are read one at a time rather
            // than held together.
            foreach (var id in _saleAndPurchaseIds)
            {
                var row = GetMigratedSaleAndPurchaseRowById(id);
                _freightLineMigrator.MigrateEvent(row);

                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        protected void ExecuteNonQuery(SqlCeConnection connection, string query)
        {
            using (var command = new SqlCeCommand())
            {
                command.CommandText = query;
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
        }

        protected IEnumerable<int> GetMigratedSaleAndPurchaseIdList()
        {
            // Null is returned instead of an empty sequence when there are no rows. The ordered
            // projection is deferred and is re-evaluated over the loaded rows each time it is
            // enumerated.
            var query = string.Format("SELECT RecordID FROM SaleAndPurchase WHERE MigratedEventRecordId IS NOT NULL");
            var transactionTables = GetData(DestDbCeConnection, query);

            if (transactionTables != null && transactionTables.Tables[0].Select().Any())
            {
                return transactionTables.Tables[0].Select().OrderBy(transaction => transaction["RecordID"])
                    .Select(transaction => Convert.ToInt32(transaction["RecordID"]));
            }

            return null;
        }

        protected SaleAndPurchaseDataSet.SaleAndPurchaseRow GetMigratedSaleAndPurchaseRowById(int recordId)
        {
            var selectCommand = string.Format("SELECT * FROM SaleAndPurchase WHERE RecordId={0}", recordId);
            using (var eventsTable = new SaleAndPurchaseDataSet.SaleAndPurchaseDataTable())
            {
                HuxleySQLAccess.GetData2(eventsTable, DestDbCeConnection, selectCommand);
                // Returns null when no row has this id.
                return eventsTable.FirstOrDefault();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _freightLineMigrator.Dispose();
            }
        }
    }
}
