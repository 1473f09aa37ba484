/*
 * Migrates sale and purchase transaction sets from the CashTransaction table into business events
 * as one upgrade step. InitialiseStep must run before ProcessStep: it initialises the migration
 * task on the destination connection, collects the SetIDs of header rows from four entry windows
 * in ascending order, and returns how many there are. ProcessStep loads those sets in batches,
 * passes each set's rows to the migration task, reports progress after every set, and persists
 * migrated events at intervals and once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using System.Data.SqlServerCe;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SaleAndPurchaseTransactionsPostMigrateStep : UpgradeStep
    {
        private readonly SaleAndPurchaseBusinessEventMigrationTask _businessEventMigrator;
        /// <summary>
        /// Starts empty so that ProcessStep does nothing if InitialiseStep has not filled it.
        /// </summary>
        private IEnumerable<int> _transactionSetIds = Enumerable.Empty<int>();
        public SaleAndPurchaseTransactionsPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Sale and Purchase Transactions";
            _businessEventMigrator = new SaleAndPurchaseBusinessEventMigrationTask();
        }

        public override int InitialiseStep()
        {
            _businessEventMigrator.InitialiseTask(DestDbCeConnection);
            // One header row (line 0) per set entered in the sale and purchase invoice and history windows.
            using (var command = new SqlCeCommand("SELECT SetID FROM CashTransaction WHERE LineNumber = 0 AND EntryWindow IN (@p0, @p1, @p2, @p3) ORDER BY SetID", DestDbCeConnection))
            {
                var windows = new[] { PremierWindowOwner.SalesV2Invoice, PremierWindowOwner.PurchaseV2Invoice, PremierWindowOwner.SalesV2History, PremierWindowOwner.PurchaseV2History };
                for (var i = 0; i < windows.Length; i++)
                {
                    // Builds @p0 to @p3 so each window value binds to the matching placeholder in
                    // the IN list.
                    command.Parameters.AddWithValue("@p" + i, (int)windows[i]);
                }

                var setIds = new List<int>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        setIds.Add(Convert.ToInt32(reader[0]));
                    }
                }

                _transactionSetIds = setIds;
            }

            return _transactionSetIds.Count();
        }

        protected override void ProcessStep()
        {
            EventDetails.CurrentStepItemNumber = 0;
            // CurrentStepItemNumber is reset here because it doubles as the counter that triggers
            // periodic persisting below.
            var count = _transactionSetIds?.Count() ?? 0;
            if (count == 0)
            {
                // No Sale/Purchase to process
                return;
            }

            var skipIndex = 0;        // Number of setIDs to skip
            var consumeInBatch = 40;  // Number of setIDs to consume in each iteration
            var persistCount = 120;   // Number of business events to migrate before persisting to the database

            var transactionsDataTable = new CashTransactionDataSet.CashTransactionDataTable();
            while (skipIndex < count)
            {
                // With 100 IDs the batches are items 0-39, 40-79 and 80-99, since Take returns
                // fewer items on the last pass.
                var idsInIteration = _transactionSetIds.Skip(skipIndex).Take(consumeInBatch).ToList();
                skipIndex = skipIndex + consumeInBatch;

                // Builds text such as "(5,9,12," and the next line replaces the trailing comma
                // with ")". The batch always holds at least one ID because the loop only runs
                // while skipIndex is below count.
                var setIds = idsInIteration.Aggregate("(", (current, item) => current + (item + ","));
                setIds = setIds.Remove(setIds.Length - 1) + ")";
                var sqlStatement = string.Format("SELECT * FROM CashTransaction WHERE SetID in {0} ORDER BY SetId ASC, LineNumber ASC", setIds);
                base.GetData(transactionsDataTable, DestDbCeConnection, sqlStatement);

                foreach (var id in idsInIteration)
                {
                    var id1 = id;
                    // Picks only the rows of the current set from the data table filled by
                    // GetData, which come ordered by line number.
                    var transactions = transactionsDataTable.Where(transaction => transaction.SetId == id1);
                    _businessEventMigrator.MigrateEvent(transactions);
                    EventDetails.CurrentStepItemNumber += 1;
                    // Avoid persisting more than needed to reduce memory consumption
                    // Business events are migrated per transaction set, so the persist interval is checked here
                    if (EventDetails.CurrentStepItemNumber % persistCount == 0)
                    {
                        _businessEventMigrator.PersistEvents();
                    }
                    UpgraderStatusChanged();
                }
            }
            // Flushes whatever is left since the last periodic persist, for example the last 10
            // events when 250 sets were processed.
            _businessEventMigrator.PersistEvents();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The migration task is disposed only on an explicit dispose call, not when disposing
            // is false.
            if (disposing)
            {
                _businessEventMigrator.Dispose();
            }
        }
    }
}
