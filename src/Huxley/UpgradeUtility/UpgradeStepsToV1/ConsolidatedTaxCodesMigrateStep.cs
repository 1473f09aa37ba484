/*
 * Copies consolidated tax code rows to the destination table and keeps each source record id as
 * the destination key. It does this by running every insert inside an AutoIdentityInsertEnabler
 * scope on the adapter's mapped table. Progress is reported after each row.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ConsolidatedTaxCodesDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ConsolidatedTaxCodesMigrateStep : MigrateStep
    {
        private readonly ConsolidatedTaxCodeTableAdapter _consolidatedTaxCodeTableAdapter;
        private const String TC_OWNER_ID = "tcOwnerID";
        private const String TC_ELEMENT_ID = "tcElementID";
        private const String SEQ_NUM = "seqNum";


        public ConsolidatedTaxCodesMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, Int32 stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _consolidatedTaxCodeTableAdapter = new ConsolidatedTaxCodeTableAdapter() { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Consolidated Tax Codes Table";
        }

        protected override void Migrate()
        {
            Int32 numberOfRecordsProcessed = 0;

            // The enabler covers all inserts and is disposed when the using block ends, even if an
            // insert throws.
            using (new AutoIdentityInsertEnabler(_consolidatedTaxCodeTableAdapter.Adapter.TableMappings[0].DataSetTable, DestDbCeConnection))
            {
                foreach (PrmDataRow srcRow in PrmTableAccessor.DataRows)
                {
                    //Get the values from the ParamReader.
                    var recordId = (Int32)srcRow[REC_ID];
                    // Owner and element ids may be null and are passed through as null. REC_ID and
                    // seqNum are unboxed as non-nullable, so a null in either throws.
                    var consolidatedTaxCodeId = (Int32?)srcRow[TC_OWNER_ID];
                    var taxCodeId = (Int32?)srcRow[TC_ELEMENT_ID];
                    var sequenceNumber = (Int32)srcRow[SEQ_NUM];

                    _consolidatedTaxCodeTableAdapter.Insert(recordId, consolidatedTaxCodeId, taxCodeId, sequenceNumber);

                    numberOfRecordsProcessed++;
                    EventDetails.CurrentStepItemNumber = numberOfRecordsProcessed;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// Disposes the base first, then the adapter when disposing is true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (disposing)
                _consolidatedTaxCodeTableAdapter.Dispose();
        }
    }
}
