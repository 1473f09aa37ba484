/*
 * Migrates sale and purchase rows whose Status is 0, 1 or 5 by handing each one to one of four
 * order and quote migration tasks. InitialiseStep prepares every task on the destination
 * connection, loads the rows and returns how many there are. Until it runs the row sequence is
 * empty, so ProcessStep would do nothing. ProcessStep routes each row to a task and reports
 * progress, and Dispose releases the tasks.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using SafeItem = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SaleAndPurchaseOrderPostMigrateStep : UpgradeStep
    {
        private readonly IEnumerable<ISalePurchaseOrderQuoteMigrationTask> _orderQuoteMigrators;

        public SaleAndPurchaseOrderPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Sale And Purchases Order and Quote Transactions";
            // List order matters: ProcessStep uses the first task whose CanMigrate accepts a row,
            // so a row that two tasks could accept goes to the earlier one.
            _orderQuoteMigrators = new List<ISalePurchaseOrderQuoteMigrationTask>
                           {
                               new PurchaseOrderMigrationTask(),
                               new SaleOrderMigrationTask(),
                               new PurchaseQuoteMigrationTask(),
                               new SaleQuoteMigrationTask(),
                           };
        }

        #region Initialise

        private IEnumerable<SafeItem> _saleAndPurchaseRows = Enumerable.Empty<SafeItem>();

        public override int InitialiseStep()
        {
            _orderQuoteMigrators.ForEach(m => m.InitialiseTask(DestDbCeConnection));

            var transactions = new SaleAndPurchaseDataSet.SaleAndPurchaseDataTable();
            GetData(transactions, DestDbCeConnection, "SELECT * FROM SaleAndPurchase WHERE Status = 0 OR Status = 1 OR Status = 5");
            // Select is deferred over the filled table, so Count below and the loop in ProcessStep
            // each enumerate the table again rather than a copied list.
            _saleAndPurchaseRows = transactions.Select(transaction => transaction);
            return _saleAndPurchaseRows.Count();
        }
        #endregion

        #region Process
        protected override void ProcessStep()
        {
            EventDetails.CurrentStepItemNumber = 0;
            foreach (SafeItem currentSaleAndPurchase in _saleAndPurchaseRows)
            {
                // Rows that no task accepts are left unmigrated but still counted, so the item
                // number ends at the value InitialiseStep returned.
                var migrator = _orderQuoteMigrators.FirstOrDefault(m => m.CanMigrate(currentSaleAndPurchase));
                if (migrator != null)
                {
                    migrator.MigrateEvent(currentSaleAndPurchase);
                }
                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Each task was given the destination connection in InitialiseStep and is disposed
                // here only on an explicit dispose, after the base step.
                _orderQuoteMigrators.ForEach(m => m.Dispose());
            }
        }
        #endregion
    }
}
