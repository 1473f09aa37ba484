/*
 * Copies each row of the legacy activity-slip-to-invoice mapping table into the destination table,
 * keeping the legacy record IDs. At the same time it fills the shared
 * UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap. Before the copy it looks up the precision
 * and scale of the two decimal columns, and any allocated units or dollars outside that range are
 * stored as 0 with a warning. Rows that have both a slip pointer and an invoice pointer are
 * grouped by slip type and invoice record ID into lists of slip IDs. Progress is reported after
 * every row.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipInvoiceMappingDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    class ActivitySlipInvoiceMappingMigrateStep : MigrateStep
    {
        private enum ActSlipInvType
        {
            // ReSharper disable once UnusedMember.Local
            CashType = 10,
            InvoiceType = 22,
            PurchaseType = 23

        }

        private readonly ActivitySlipInvoiceMappingTableAdapter _activitySlipInvoiceMappingTableAdapter;

        /// <summary>
        /// Column names used to index each legacy PrmDataRow.
        /// </summary>
        private const string ALLOCATED_UNITS = "allocatedUnits";
        private const string ALLOCATED_DOLLARS = "allocatedDollars";
        private const string SLIP_PTR = "slipPtr";
        private const string INV_PUR_CHQ_PTR = "invPurChqPtr";
        private const string RECORD_FLAG = "recordFlag";

        public ActivitySlipInvoiceMappingMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _activitySlipInvoiceMappingTableAdapter = new ActivitySlipInvoiceMappingTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Activity Invoice Mapping Table";
        }

        protected override void Migrate()
        {
            int recordCount = 0;
            //Get table name from table adapter to be passed to SPs used in Probing info functions.
            var dataTableName = _activitySlipInvoiceMappingTableAdapter.Adapter.TableMappings[0].DataSetTable;

            //Getting precision and Scale for the decimal columns, these will be used for validating the decimals.
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
            // Maps each decimal column name to the table-column key under which its precision and
            // scale are looked up, e.g. AllocatedUnits to "<table>-AllocatedUnits".
            // ValidateDecimalRange is later called with that key.
            var dictDecimalColumnNames = new Dictionary<string, string>();
            foreach (var columnName in new[] { "AllocatedUnits", "AllocatedDollars" })
            {
                // Called once per column before any row is read, ahead of the range checks that
                // use the same table-column key.
                UpgradeLogging.GetDecimalColumnPrecScale(
                    DestDbCeConnection,
                    dataTableName,
                    columnName);
                var dictionaryKey = string.Format("{0}-{1}", dataTableName, columnName);
                dictDecimalColumnNames.Add(columnName, dictionaryKey);
            }

            // All inserts run inside this using block, so the enabler is disposed when the loop
            // finishes or throws. The legacy record ID is passed to Insert explicitly.
            using (new AutoIdentityInsertEnabler(dataTableName, DestDbCeConnection))
            {
                foreach (PrmDataRow activityInvoiceMapRow in PrmTableAccessor.DataRows)
                {
                    var recordId = (int)activityInvoiceMapRow[REC_ID];
                    var recordType = (short)activityInvoiceMapRow[REC_TYPE];
                    var allocatedUnits = (decimal)activityInvoiceMapRow[ALLOCATED_UNITS];
                    var allocatedDollors = (decimal)activityInvoiceMapRow[ALLOCATED_DOLLARS];
                    // Both pointers are nullable; a row missing either one is still inserted but
                    // is not added to the map.
                    var activitySlipRecordId = (int?)activityInvoiceMapRow[SLIP_PTR];
                    var invoiceRecordId = (int?)activityInvoiceMapRow[INV_PUR_CHQ_PTR];

                    var recordFlag = (short)activityInvoiceMapRow[RECORD_FLAG];

                    // An out-of-range value is replaced by 0 before Insert, so the row is still
                    // copied rather than skipped.
                    if (!UpgradeLogging.ValidateDecimalRange(dictDecimalColumnNames["AllocatedUnits"], allocatedUnits))
                    {
                        allocatedUnits = 0;
                        UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - allocated Units is out of range. Set to 0.");
                    }

                    if (!UpgradeLogging.ValidateDecimalRange(dictDecimalColumnNames["AllocatedDollars"], allocatedDollors))
                    {
                        allocatedDollors = 0;
                        UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - allocated amount is out of range. Set to 0.");
                    }
                    
                    _activitySlipInvoiceMappingTableAdapter.Insert(recordId, recordType, allocatedUnits, allocatedDollors, activitySlipRecordId, invoiceRecordId, recordFlag);

                    // Upgrading ActivitySlip invoicing records is done as part of this class so may as well do here rather than needing to reload collections later
                    // recordFlag equals 10 means this ActivitySlip is a cash receipt activity slip
                    if (activitySlipRecordId.HasValue && invoiceRecordId.HasValue)
                    {
                        // Record flag 10 (CashType) selects the cash receipt slip type; any other
                        // flag, such as 22 or 23, selects the invoice slip type. The key joins
                        // type ID and invoice ID, e.g. invoice 57 gives "<type id>_57", so a cash
                        // receipt and an invoice with the same record ID get separate lists.
                        var activitySlipTypeId = ((int)ActSlipInvType.CashType == recordFlag ? (int)ACT_SLIP_TYPE_ID.CASH_RECEIPT_ACTIVITY_SLIP : (int)ACT_SLIP_TYPE_ID.INVOICE_ACTIVITY_SLIP);
                        var dictionaryKey = string.Format("{0}_{1}", activitySlipTypeId, invoiceRecordId.Value);

                        // For an existing key the slip ID is appended to its list; for a new key a
                        // one-element list is started.
                        if (UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap.ContainsKey(dictionaryKey))
                        {
                            var activitySlipIdList = UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap[dictionaryKey];

                            // A repeated activity slip id for the same key is not added twice.
                            if (!activitySlipIdList.Contains(activitySlipRecordId.Value))
                            {
                                activitySlipIdList.Add(activitySlipRecordId.Value);
                                UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap[dictionaryKey] = activitySlipIdList;
                            }
                        }
                        else
                        {
                            var activitySlipIdList = new List<int> { activitySlipRecordId.Value };
                            UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap.Add(dictionaryKey, activitySlipIdList);
                        }
                    }


                    // Counted after the insert and the map update, so the reported item number
                    // equals the rows already processed.
                    recordCount++;
                    EventDetails.CurrentStepItemNumber = recordCount;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// Base disposal runs first, and the adapter is released only on an explicit Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _activitySlipInvoiceMappingTableAdapter.Dispose();
            }
        }

    }
}
