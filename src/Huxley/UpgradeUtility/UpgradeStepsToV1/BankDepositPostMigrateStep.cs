namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System.Collections.Generic;
    using System.Linq;
    using API.Upgrader;
    using DataSets;
    using DataSets.BusinessEventAutoInsertDataSetTableAdapters;
    using DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
    using Utilities.General;

    /// <summary>
    /// Upgrader step for migrating deposited CF and CD events
    /// </summary>
    internal class BankDepositPostMigrateStep : UpgradeStep
    {
        #region Fields

        /// <summary>
        /// Table adapter to be used to get business event row from the migrated data file
        /// </summary>
        private readonly BusinessEventTableAdapter _businessEventTableAdaptor;

        /// <summary>
        /// Table adapter to be used to get business event line row from the migrated data file
        /// </summary>
        private readonly BusinessEventLineTableAdapter _businessEventLineTableAdaptor;

        /// <summary>
        ///  Holder of BusinessEventDataTable
        /// </summary>
        private readonly DisposableHandle<BusinessEventAutoInsertDataSet.BusinessEventDataTable> _businessEventTableHandle =
            new DisposableHandle<BusinessEventAutoInsertDataSet.BusinessEventDataTable>();

        /// <summary>
        /// Holder of BusinessEventLineDataTable
        /// </summary>
        private readonly DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable> _businessEventLineTableHandle =
            new DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BankDepositPostMigrateStep"/> class. 
        /// </summary>
        /// <param name="repositoryDetails">The repository details.</param>
        /// <param name="stepNumber">The step number.</param>
        public BankDepositPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            // Adapters are built here but get no connection until InitialiseStep, so they cannot
            // be used before then.
            EventDetails.StepDescription = "Processing Bank Deposited transactions";

            _businessEventTableAdaptor = new BusinessEventTableAdapter();
            _businessEventLineTableAdaptor = new BusinessEventLineTableAdapter();
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Initailises the <see cref="BankDepositPostMigrateStep"/>.
        /// </summary>
        public override int InitialiseStep()
        {
            _businessEventLineTableAdaptor.Connection = DestDbCeConnection;
            _businessEventTableAdaptor.Connection = DestDbCeConnection;

            // Both whole tables are loaded into memory once; later lookups and filters run against
            // these copies, not the database.
            _businessEventTableHandle.Attach(_businessEventTableAdaptor.GetData());
            _businessEventLineTableHandle.Attach(_businessEventLineTableAdaptor.GetData());

            // Progress counts deposited events, not lines, since the counter moves once per outer
            // loop.
            return UpgradeVersionLegacyToV1Helper.DepositedEventIds.Count();
        }

        /// <summary>
        /// Executes the upgrade step.
        /// </summary>
        protected override void ProcessStep()
        {
            EventDetails.CurrentStepItemNumber = 0;

            foreach (int depositedEventId in UpgradeVersionLegacyToV1Helper.DepositedEventIds)
            {
                int newRecordId = depositedEventId;
                // SingleOrDefault throws if more than one mapped entry has this event id; if none
                // matches, reading DepositStatus from the default entry depends on that value
                // type.
                int depositStatus = UpgradeVersionLegacyToV1Helper
                                        .CashEventIdMapper
                                        .SingleOrDefault(x => x.Value.BusinessEventId == newRecordId)
                                        .Value.DepositStatus;
                // Get business event lines
                // ---------------------
                foreach (BusinessEventLineAutoInsertDataSet.BusinessEventLineRow row in GetBusinessEventLineRowByParentId(depositedEventId))
                {
                    // Lines without an original event are skipped entirely and are neither retyped
                    // nor saved.
                    if (!row.IsOriginalEventIdNull())
                    {
                        // Get business event
                        // ------------------
                        BusinessEventAutoInsertDataSet.BusinessEventRow businessEventRow =
                            this._businessEventTableHandle.Target.FindByRecordID(row.OriginalEventId);

                        // if the BE line but BE does not exist. Could be deleted?.
                        if (businessEventRow != null)
                        {
                            // The numbers are source event types; any other type leaves the line
                            // type unchanged.
                            switch (businessEventRow.Type)
                            {
                                case 2: // INTERBRANCH_REQUISITION_RECEIVE
                                    row.Type = (int)BusinessEventLineType.InterbranchRequisiteReceive;
                                    break;
                                case 5: // INTERBRANCH_SALE_SEND
                                    row.Type = (int)BusinessEventLineType.InterbranchSaleSend;
                                    break;
                                case 4: // INTERBRANCH_SALE_RECEIVE
                                    row.Type = (int)BusinessEventLineType.InterbranchSaleReceive;
                                    break;
                                case 9: // INTERBRANCH_CREDIT_NOTE_SEND
                                    row.Type = (int)BusinessEventLineType.InterbranchCreditNoteSend;
                                    break;
                                case 10: // INTERBRANCH_CREDIT_NOTE_RECEIVE
                                    row.Type = (int)BusinessEventLineType.InterbranchCreditNoteReceive;
                                    break;
                                case 6: // INTERBRANCH_PURCHASE_SEND
                                    row.Type = (int)BusinessEventLineType.InterbranchPurchaseSend;
                                    break;
                                case 7: // INTERBRANCH_PURCHASE_RECEIVE
                                    row.Type = (int)BusinessEventLineType.InterbranchPurchaseReceive;
                                    break;
                                case 11: // INTERBRANCH_DEBIT_NOTE_SEND
                                    row.Type = (int)BusinessEventLineType.InterbranchDebitNoteSend;
                                    break;
                                case 12: // INTERBRANCH_DEBIT_NOTE_RECEIVE
                                    row.Type = (int)BusinessEventLineType.InterbranchDebitNoteReceive;
                                    break;
                                case 14: // PURCHASE_ORDER_WRITE
                                    row.Type = (int)BusinessEventLineType.PurchaseOrderWrite;
                                    break;
                                case 15: // PURCHASE_ORDER_RECORD_BILL
                                    row.Type = (int)BusinessEventLineType.PurchaseOrderRecordBill;
                                    break;
                                case 20: // PURCHASE_ORDER_RECORD_CREDIT
                                    row.Type = (int)BusinessEventLineType.PurchaseOrderRecordCredit;
                                    break;
                            }

                            // A null flag is set to deposited regardless of the deposit status.
                            if (businessEventRow.IsIsDepositedNull())
                            {
                                // If null assume deposited.
                                businessEventRow.IsDeposited = true;
                            }
                            else
                            {
                                // For case CE_BE_DepositStatus.eDepositAll:
                                // For case CE_BE_DepositStatus.eInterbranchOnlyDeposited:
                                // For case CE_BE_DepositStatus.eTaxCodeOnlyDeposited:
                                businessEventRow.IsDeposited = (depositStatus == 3 /*eDepositAll*/) ? businessEventRow.IsDeposited : !businessEventRow.IsDeposited;
                            }

                            // Deposited source events are locked against editing and deletion.
                            businessEventRow.IsEditable = false;
                            businessEventRow.IsDeletable = false;
                            // Each row is written at once, so a failure partway leaves earlier
                            // events already updated.
                            UpdateBusinessEventRow(businessEventRow);
                        }

                        // update business event line
                        UpdateBusinessEventLineRow(row);
                    }
                }

                // Counted even when an event has no lines or none were found.
                EventDetails.CurrentStepItemNumber++;
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// Gets a <see cref="BusinessEventAutoInsertDataSet.BusinessEventRow"/> by <paramref name="recordId"/> from
        /// the migrated data file.
        /// </summary>
        /// <param name="recordId">
        /// The identifier used to get the <see cref="BusinessEventAutoInsertDataSet.BusinessEventRow"/>.
        /// </param>
        /// <returns>
        /// <see cref="BusinessEventAutoInsertDataSet.BusinessEventRow"/> or null if not found.
        /// </returns>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow GetBusinessEventRowById(int recordId)
        {
            return this._businessEventTableHandle.Target.FindByRecordID(recordId);
        }

        /// <summary>
        /// Gets a collection of <see cref="BusinessEventLineAutoInsertDataSet.BusinessEventLineRow"/> by <paramref name="eventId"/> from
        /// the migrated data file.
        /// </summary>
        /// <param name="eventId">
        /// The identifier used to get the in <see cref="BusinessEventLineAutoInsertDataSet.BusinessEventLineRow"/>'s
        /// collection.
        /// </param>
        /// <returns>
        /// <see cref="BusinessEventLineAutoInsertDataSet.BusinessEventLineRow"/> collection.
        /// </returns>
        protected IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> GetBusinessEventLineRowByParentId(
            int eventId)
        {
            // Filtering is deferred; it scans the whole cached line table each time it is
            // enumerated.
            return this._businessEventLineTableHandle.Target.Where(belRow => belRow.ParentBusinessEventId == eventId);
        }

        /// <summary>
        /// Update the <paramref name="businessEventLineRow"/>.
        /// </summary>
        /// <param name="businessEventLineRow">
        /// The <see cref="BusinessEventLineAutoInsertDataSet.BusinessEventLineRow"/> to update
        /// </param>
        protected void UpdateBusinessEventLineRow(BusinessEventLineAutoInsertDataSet.BusinessEventLineRow businessEventLineRow)
        {
            this._businessEventLineTableAdaptor.Update(businessEventLineRow);
        }

        /// <summary>
        /// Update the <paramref name="businessEventRow"/>.
        /// </summary>
        /// <param name="businessEventRow">
        /// The <see cref="BusinessEventAutoInsertDataSet.BusinessEventRow"/> to update
        /// </param>
        protected void UpdateBusinessEventRow(BusinessEventAutoInsertDataSet.BusinessEventRow businessEventRow)
        {
            this._businessEventTableAdaptor.Update(businessEventRow);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Managed handles and adapters are released only on an explicit Dispose.
            if (!disposing)
            {
                return;
            }

            this._businessEventTableHandle.Dispose();
            this._businessEventLineTableHandle.Dispose();
            this._businessEventTableAdaptor.Dispose();
            this._businessEventLineTableAdaptor.Dispose();
        }

        #endregion Overrides
    }
}
