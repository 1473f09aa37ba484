/*
 * Copies currency tag rows from the source table into the destination CurrencyTag table, keeping
 * each source record id, then builds two indexes on that table. The constructor binds one table
 * adapter to the destination connection. Migrate inserts the rows one by one inside an
 * AutoIdentityInsertEnabler scope and reports progress after each insert. Dispose releases the
 * adapter after the base class has cleaned up.
 */
using System.Data.Common;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyTagDataSetTableAdapters;


namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class CurrencyTagTableMigrateStep : MigrateStep
    {
        private readonly CurrencyTagTableAdapter _currencyTagTableAdapter;

        #region Constants

        private const string EXCHANGE_RATE = "ExchangeRate";
        private const string CURRENCY_ID = "CurrencyRecordID";
        private const string OWNER_RECORD_ID = "OwnerRecordID";
        private const string OWNER_FILE_ID = "OwnerFileID";

        #endregion

        public CurrencyTagTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            :base(tableAccessor, repositoryDetails, stepNumber)
        {
            _currencyTagTableAdapter = new CurrencyTagTableAdapter()
            {
                Connection = DestDbCeConnection
            };
            EventDetails.StepDescription = "Currency Tag Table";
        }

        protected override void Migrate()
        {
            int noOfMigratedRecs = 0;
            // The enabler is built from the adapter's first table mapping and is disposed when the
            // using block ends, so it covers every insert but not the index creation that follows.
            using (new AutoIdentityInsertEnabler(_currencyTagTableAdapter.Adapter.TableMappings[0].DataSetTable, DestDbCeConnection))
            {
                foreach (var prmRow in this.PrmTableAccessor.DataRows)
                {
                    var recId = (int)prmRow[REC_ID];
                    // The boxed field holds a decimal, so it must be unboxed as decimal before
                    // converting to double; casting the object straight to double would throw
                    // InvalidCastException.
                    var exchangeRate = (double)(decimal)prmRow[EXCHANGE_RATE];
                    // Nullable casts let a null field pass through as a null argument instead of
                    // throwing.
                    var currencyRecId = (int?)prmRow[CURRENCY_ID];
                    var ownerRecId = (int?)prmRow[OWNER_RECORD_ID];
                    var ownerFileId = (short?)prmRow[OWNER_FILE_ID];

                    // The source record id is passed as the first value, which is why the inserts
                    // run inside the enabler scope.
                    _currencyTagTableAdapter.Insert(recId, exchangeRate, currencyRecId, ownerRecId, ownerFileId);
                    noOfMigratedRecs++;
                    EventDetails.CurrentStepItemNumber = noOfMigratedRecs;
                    UpgraderStatusChanged();
                }
            }
            // The indexes are created only after all rows are inserted, so each index is built
            // once over the full table.
            this.ExecuteNonQuery(DestDbCeConnection, "CREATE INDEX CurrTagIndex1 ON CurrencyTag (CurrencyRecordId)");
            this.ExecuteNonQuery(DestDbCeConnection, "CREATE INDEX CurrTagIndex2 ON CurrencyTag (ExchangeRate)");
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _currencyTagTableAdapter.Dispose();
            }
        }

    }
}
