/*
 * Migrates legacy sale and purchase records whose original amount and total taxes are both zero
 * into the new business event tables. MigrateZeroAmountEvent is the entry point: it first sets
 * per-record flags, then builds an unsaved event row, then builds one line row per legacy line
 * plus an optional freight line. PersistEvent then saves the event and its lines together.
 * Time-billing records also get activity transaction rows, and where mapped, activity slip rows.
 * These are inserted while the event is being built, before it is saved. InitialiseTask must run
 * first because it sets every adapter's connection and loads the event tables that new rows are
 * created from.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Linq;

    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipInvoiceMappingDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipTransactionDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipTransactionLineDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityTransactionDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityTransactionLineDataSetTableAdapters;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventDataSetTableAdapters;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesLineDataSet;
    using static VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.General;

    public class SalePurchaseZeroAmountMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        /// <summary>
        /// Holds the whole BusinessEvent table loaded in InitialiseTask. New event rows are created
        /// from this table and added to it before saving.
        /// </summary>
        private readonly DisposableHandle<BusinessEventDataTable> _businessEventTableHandle = new DisposableHandle<BusinessEventDataTable>();

        private readonly DisposableHandle<BusinessEventLineDataTable> _businessEventLineTableHandle = new DisposableHandle<BusinessEventLineDataTable>();

        private readonly BusinessEventTableAdapter _businessEventTableAdaptor;

        private readonly BusinessEventLineTableAdapter _businessEventLineTableAdaptor;

        private readonly ActivitySlipTransactionTableAdapter _activitySlipTransactionTableAdapter;

        private readonly ActivitySlipTransactionLineTableAdapter _activitySlipTransactionLineTableAdapter;

        private readonly ActivityTransactionTableAdapter _activityTransactionTableAdapter;

        private readonly ActivityTransactionLineTableAdapter _activityTransactionLineTableAdapter;

        /// <summary>
        /// Set by MigrateZeroAmountEvent for each record before CreateBusinessEventLine reads it to
        /// override the line type.
        /// </summary>
        private bool _isHistoricalSale;

        private bool _isHistoricalPurchase;

        /// <summary>
        /// Set for each record before CreateBusinessEvent runs, which reads it to decide whether
        /// activity transactions are inserted.
        /// </summary>
        private bool _isTimeBilling;

        /// <summary>
        /// Static, so every instance shares it. It is reset to 0 for each event and raised to the
        /// highest line number seen, so the freight line can be numbered one above it.
        /// </summary>
        private static int _lineNumber;

        /// <summary>
        /// Read from the adapter's first table mapping and passed to AutoIdentityInsertEnabler when
        /// the event row is saved.
        /// </summary>
        private string _businessEventTableName = string.Empty;

        public SalePurchaseZeroAmountMigrationTask()
            : base()
        {
            _businessEventTableAdaptor = new BusinessEventTableAdapter();
            _businessEventLineTableAdaptor = new BusinessEventLineTableAdapter();
            _activitySlipTransactionTableAdapter = new ActivitySlipTransactionTableAdapter();
            _activitySlipTransactionLineTableAdapter = new ActivitySlipTransactionLineTableAdapter();
            _activityTransactionTableAdapter = new ActivityTransactionTableAdapter();
            _activityTransactionLineTableAdapter = new ActivityTransactionLineTableAdapter();
        }

        /// <summary>
        /// Sets the connection on every adapter and loads the full event and event-line tables.
        /// Every migrate call depends on this having run.
        /// </summary>
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);

            _businessEventTableAdaptor.Connection = dbConnection;
            _businessEventTableHandle.Attach(_businessEventTableAdaptor.GetData());

            _businessEventLineTableAdaptor.Connection = dbConnection;
            _businessEventLineTableHandle.Attach(_businessEventLineTableAdaptor.GetData());

            _activitySlipTransactionTableAdapter.Connection = dbConnection;
            _activitySlipTransactionLineTableAdapter.Connection = dbConnection;

            _activityTransactionTableAdapter.Connection = dbConnection;
            _activityTransactionLineTableAdapter.Connection = dbConnection;

            _businessEventTableName = _businessEventTableAdaptor.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// Looks up the company default account with key 7 for sales and 13 otherwise. It returns
        /// null when the key is absent, and the event's AccountID is then set to null.
        /// </summary>
        private static int? GetTradeDebtorsOrCreditorsAccountId(bool isSale)
        {
            var defaultAccountId = isSale
                                  ? 7
                                  : 13;
            if (
                !UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap
                                               .ContainsKey(defaultAccountId))
            {
                return null;
            }

            return UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[defaultAccountId];
        }

        /// <summary>
        /// True only for a non-null record whose status is Open, Paid or Closed, whose source
        /// window is not Bill, and whose original amount and total taxes are both exactly zero.
        /// </summary>
        protected bool IsZeroAmountEvent(SaleAndPurchaseRow saleAndPurchaseRow)
        {
            return saleAndPurchaseRow != null
                && CanMigrateSalePurchaseStatus((PremierSaleAndPurchaseStatusType)saleAndPurchaseRow.Status)
                && saleAndPurchaseRow.SourceWindow != (int)PremierWindowOwner.Bill
                && saleAndPurchaseRow.OriginalAmount == 0.0m
                && saleAndPurchaseRow.TotalTaxes == 0.0m;
        }

        private static bool IsActivitySlipInvoice(int recId)
        {
            // An empty map means no record can be a slip invoice, so the lookup is skipped.
            if (!(0 < UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap.Count))
            {
                return false;
            }

            // For example, record 42 becomes the key "0_42".
            var key = string.Format("0_{0}", recId);
            return UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap.ContainsKey(key);
        }

        /// <summary>
        /// Inserts a header dated like the sale and reads back the new identity on the same
        /// connection. The lines inserted later use that identity as their parent.
        /// </summary>
        private int? InsertActivityTransaction(SaleAndPurchaseRow spRow)
        {
            _activityTransactionTableAdapter.Insert(spRow.Date);
            return MigrateStepHelpers.SelectIdentity(SqlDbConnection);
        }

        /// <summary>
        /// Copies amount, unit count, unit amount and activity from the built line. Rate and
        /// allocated hours are always null. Total cost is filled only when a card's cost per hour
        /// is found.
        /// </summary>
        private void InsertActivityTransactionLine(
            BusinessEventLineRow belRow,
            int parentId,
            int? cardId)
        {
            decimal? amount = belRow.Amount;
            decimal? unitCount = belRow.UnitCount;
            decimal? rate = null;

            decimal? allocatedHours = null;
            double? unitAmount = null;
            if (!belRow.IsUnitAmountNull())
            {
                unitAmount = (double)belRow.UnitAmount;
            }

            decimal? totalCost = null;

            var costPerHour = cardId.HasValue ? GetCostPerHourFromActivitySlip(cardId.Value) : null;
            if (costPerHour != null)
            {
                // For example, a cost per hour of 50 with 2 units gives a total cost of 100. With
                // no card or no cost, total cost stays null.
                totalCost = costPerHour * belRow.UnitCount;
            }

            int? activityId = null;
            if (!belRow.IsActivityIdNull())
            {
                activityId = belRow.ActivityId;
            }

            _activityTransactionLineTableAdapter.Insert(
                activityId,
                parentId,
                amount,
                unitCount,
                rate,
                allocatedHours,
                unitAmount,
                totalCost);
        }

        /// <summary>
        /// Inserts the slip header for the customer card, reads its identity, and then inserts one
        /// line for each slip-invoice mapping row of this record. The identity is returned even
        /// when there are no mapping rows.
        /// </summary>
        private int? InsertActivitySlipTransaction(SaleAndPurchaseRow spRow)
        {
            _activitySlipTransactionTableAdapter.Insert(
                spRow.CustomerCardRecordId,
                spRow.Date,
                string.Empty);
            var parentId = MigrateStepHelpers.SelectIdentity(SqlDbConnection);

            var mappingRowsByInvoiceId = GetActivitySlipInvoiceMappingRowsByInvoiceId(spRow.RecordID);

            foreach (var row in mappingRowsByInvoiceId)
            {
                InsertActivitySlipTransactionLine(row, parentId);
            }

            return parentId;
        }

        private void InsertActivitySlipTransactionLine(
            ActivitySlipInvoiceMappingRow activitySlipInvoiceMappingRow,
            int parentId)
        {
            var costPerHour = GetCostPerHourFromActivitySlip(activitySlipInvoiceMappingRow.SlipPtr);
            decimal?totalCost = null;
            if (costPerHour != null)
            {
                // For example, a cost per hour of 40 with 1.5 allocated units gives 60. If the
                // slip has no cost per hour, total cost is null.
                totalCost = costPerHour * activitySlipInvoiceMappingRow.AllocatedUnits;
            }

            _activitySlipTransactionLineTableAdapter.Insert(
                parentId,
                activitySlipInvoiceMappingRow.AllocatedDollars,
                activitySlipInvoiceMappingRow.AllocatedUnits,
                totalCost,
                0.0m,
                activitySlipInvoiceMappingRow.SlipPtr);
        }

        /// <summary>
        /// Only Open, Paid and Closed statuses pass; every other status is skipped.
        /// </summary>
        private static bool CanMigrateSalePurchaseStatus(PremierSaleAndPurchaseStatusType statusType)
        {
            switch (statusType)
            {
                case PremierSaleAndPurchaseStatusType.Open:
                case PremierSaleAndPurchaseStatusType.Paid:
                    return true;
                default:
                    return statusType == PremierSaleAndPurchaseStatusType.Closed;
            }
        }

        /// <summary>
        /// True for StockAdj and HistInvoice windows. The result is passed to the tax line helpers
        /// for every line of the event.
        /// </summary>
        private static bool GetIsTaxCollectedEvent(PremierWindowOwner type)
        {
            return type == PremierWindowOwner.StockAdj || type == PremierWindowOwner.HistInvoice;
        }

        /// <summary>
        /// Returns the new event id. It returns null when the record is not a zero-amount event or
        /// is already in SalePurchaseEventIdMapper, so a second call for the same record does
        /// nothing.
        /// </summary>
        public int? MigrateZeroAmountEvent(SaleAndPurchaseRow saleAndPurchaseRow)
        {
            int? newEventId = null;
            if (IsZeroAmountEvent(saleAndPurchaseRow) && !UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.ContainsKey(saleAndPurchaseRow.RecordID))
            {
                _isTimeBilling = IsTimebillingLayoutType((PremierSaleAndPurchaseLayoutType)saleAndPurchaseRow.InvType);

                // The purchase flag is only evaluated when the record is not a historical sale.
                _isHistoricalSale = IsHistoricalSaleLine((PremierWindowOwner)saleAndPurchaseRow.SourceWindow);
                if (!_isHistoricalSale)
                {
                    _isHistoricalPurchase = IsHistoricalPurchaseLine((PremierWindowOwner)saleAndPurchaseRow.SourceWindow);
                }

                var newEvents = new List<BusinessEventLineRow>();

                // Must follow the flag setup above, because it reads _isTimeBilling and may insert
                // the activity transaction that the lines below attach to.
                var newEvent = CreateBusinessEvent(saleAndPurchaseRow);

                var tax = GetTaxInformationByEventRecordId(saleAndPurchaseRow.RecordID);

                // this is used to identify whether the tax need to be treated as tax on collection
                var isTaxCollected = GetIsTaxCollectedEvent((PremierWindowOwner)saleAndPurchaseRow.SourceWindow);

                // Reset before the lines are built so the freight numbering starts from this
                // event's lines.
                _lineNumber = 0;

                foreach (var row in GetSaleAndPurchaseLineByParentId(saleAndPurchaseRow.RecordID))
                {
                    var line = CreateBusinessEventLine(saleAndPurchaseRow, row, tax, isTaxCollected);

                    // Each line gets an activity transaction line straight away, using the id the
                    // event received in CreateBusinessEvent. This happens before anything is
                    // saved.
                    if (line != null && !newEvent.IsActivityTransactionIdNull())
                    {
                        InsertActivityTransactionLine(line, newEvent.ActivityTransactionId, newEvent.CardId);
                    }

                    newEvents.Add(line);
                }

                // The freight line is built after all normal lines because its number depends on
                // the highest line number seen among them.
                if (saleAndPurchaseRow.HasFreight)
                {
                    newEvents.Add(CreateFreightLine(saleAndPurchaseRow, tax, isTaxCollected));
                }

                newEventId = PersistEvent(newEvent, newEvents);
                // The event and its lines are saved first, and then the new id is recorded. The
                // mapper entry uses 0 when no id came back, which still prevents a later repeat.
                UpdateMigratedEventId(newEventId, saleAndPurchaseRow);

                UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.Add(saleAndPurchaseRow.RecordID, newEventId.GetValueOrDefault(0));
            }

            return newEventId;
        }

        /// <summary>
        /// Create business event for sale and purchase record
        /// </summary>
        /// <param name="saleAndPurchaseRow">
        /// The sale and purchase Row.
        /// </param>
        /// <returns>
        /// The <see cref="BusinessEventDataSet.BusinessEventRow"/>.
        /// </returns>
        protected BusinessEventRow CreateBusinessEvent(
            SaleAndPurchaseRow saleAndPurchaseRow)
        {
            int newEventType =
                (int)
                BusinessEventTypeMapper.GetHuxleyEventType(
                    (PremierWindowOwner)saleAndPurchaseRow.SourceWindow);

            var newEvent = _businessEventTableHandle.Target.NewBusinessEventRow();
            newEvent.Type = newEventType;
            // Zero-amount events start with zero applied and allocated amounts in both currencies.
            // The base helpers below then copy the remaining properties.
            newEvent.AppliedAmount = 0m;
            newEvent.AppliedAmountForeign = 0m;
            newEvent.AllocatedAmount = 0m;
            newEvent.AllocatedAmountForeign = 0m;
            newEvent.IsExcludedFromReportablePayments = false;

            MigrateSaleAndPurchaseEventProperties(newEvent, saleAndPurchaseRow);
            MigrateEventProperty(newEvent, saleAndPurchaseRow);
            MigrateSaleAndPurchaseInvoicedProperties(newEvent, saleAndPurchaseRow);
            MigrateTaxablePayments(newEvent);

            // The flag passed is whether the record type is Sale.
            var accountId = GetTradeDebtorsOrCreditorsAccountId(
                saleAndPurchaseRow.RecordType == (int)PremierSaleAndPurchaseRecordType.Sale);
            if (accountId.HasValue)
            {
                newEvent.AccountID = accountId.Value;
            }
            else
            {
                newEvent.SetAccountIdNull();
            }

            // For time billing, an activity transaction is always inserted. A slip transaction is
            // inserted too when the record appears in the slip-invoice map.
            if (_isTimeBilling)
            {
                var activityTransactionId = InsertActivityTransaction(saleAndPurchaseRow);
                if (activityTransactionId.HasValue)
                {
                    newEvent.ActivityTransactionId = activityTransactionId.Value;
                }
                else
                {
                    newEvent.SetActivityTransactionIdNull();
                }

                var isActivitySlipInvoice = IsActivitySlipInvoice(
                    saleAndPurchaseRow.RecordID);
                if (isActivitySlipInvoice)
                {
                    var activitySlipTransactionId = InsertActivitySlipTransaction(saleAndPurchaseRow);
                    if (activitySlipTransactionId.HasValue)
                    {
                        newEvent.ActivitySlipTransactionId =
                            activitySlipTransactionId.Value;
                    }
                    else
                    {
                        newEvent.SetActivitySlipTransactionIdNull();
                    }
                }
            }

            return newEvent;
        }

        /// <summary>
        /// Create business event line for sale and purchase event line
        /// </summary>
        /// <param name="saleAndPurchase">
        /// The sale And Purchase.
        /// </param>
        /// <param name="lineRow">
        /// The line Row.
        /// </param>
        /// <param name="taxInformationRows">
        /// The tax Information Rows.
        /// </param>
        /// <param name="isTaxCollected">
        /// The is Collected.
        /// </param>
        /// <returns>
        /// The <see cref="BusinessEventLineRow"/>.
        /// </returns>
        protected BusinessEventLineRow CreateBusinessEventLine(
            SaleAndPurchaseRow saleAndPurchase,
            SaleAndPurchaseLineRow lineRow,
            IEnumerable<TaxInformationRow> taxInformationRows,
            bool isTaxCollected)
        {
            var newEventLine = _businessEventLineTableHandle.Target.NewBusinessEventLineRow();

            // Starts from the mapped line type. Historical sale lines are then forced to 66 and
            // historical purchase lines to 67.
            int eventLineType = (int)BusinessEventTypeMapper.GetHuxleySaleAndPurchaseEventLineType(
                saleAndPurchase, lineRow);

            if (_isHistoricalSale || _isHistoricalPurchase)
            {
                eventLineType = _isHistoricalSale
                                ? 66
                                : 67;
            }

            newEventLine.Type = eventLineType;
            newEventLine.LineNumber = lineRow.LineNumber;

            // For example, lines numbered 1, 3 and 2 leave _lineNumber at 3, so the freight line
            // becomes 4.
            if (_lineNumber < newEventLine.LineNumber)
            {
                _lineNumber = newEventLine.LineNumber;
            }

            MigrateCommonLineProperties(newEventLine, lineRow);

            MigrateTaxLineProperties(saleAndPurchase, newEventLine, lineRow, taxInformationRows, isTaxCollected);

            MigrateItemLineProperties(newEventLine, lineRow);

            return newEventLine;
        }

        /// <summary>
        /// Create business event line for sale and purchase freight line
        /// </summary>
        /// <param name="saleAndPurchase">
        /// The sale And Purchase.
        /// </param>
        /// <param name="taxInformationRows">
        /// The tax Information Rows.
        /// </param>
        /// <param name="isTaxCollected"></param>
        /// <returns>
        /// The <see cref="BusinessEventLineRow"/>.
        /// </returns>
        protected BusinessEventLineRow CreateFreightLine(
            SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var newEventLine = _businessEventLineTableHandle.Target.NewBusinessEventLineRow();

            // Type 16 is used unless the record type is 22, in which case 22 is used.
            var eventLineType = 16;
            if (saleAndPurchase.RecordType == 22)
            {
                eventLineType = 22;
            }

            newEventLine.Type = eventLineType;
            newEventLine.LineNumber = _lineNumber + 1;

            MigrateFreightLineProperties(newEventLine, saleAndPurchase);

            MigrateFreightTaxLineProperties(saleAndPurchase, newEventLine, taxInformationRows, isTaxCollected);

            // The tax basis is updated only when the freight tax helper assigned a tax
            // transaction. It uses the foreign amount for multicurrency files and the base amount
            // otherwise, together with the inclusive flag read from Ivf with argument 2.
            if (!newEventLine.IsTaxTransactionIdNull())
            {
                var isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(
                    saleAndPurchase.Ivf,
                    2);
                var amount = _isMulticurrency
                                 ? newEventLine.AmountForeign
                                 : newEventLine.Amount;
                UpdateTaxTransactionTaxBasis(
                    newEventLine.TaxTransactionId,
                    amount,
                    isTaxInclusive,
                    taxInformationRows,
                    1m);
            }

            newEventLine.IsReimbursed = false;
            return newEventLine;
        }

        /// <summary>
        /// Persist the new event to database
        /// </summary>
        /// <param name="businessEvent">
        /// The business Event.
        /// </param>
        /// <param name="businessEventLines">
        /// The business Event Lines.
        /// </param>
        /// <returns>
        /// The <see cref="int?"/>.
        /// </returns>
        protected int? PersistEvent(
            BusinessEventRow businessEvent, IEnumerable<BusinessEventLineRow> businessEventLines)
        {
            // Returns null and saves nothing when the event is null. Otherwise it returns the
            // RecordID the event row holds after its update.
            int? eventId = null;
            if (businessEvent != null)
            {
                // The event row is added and saved while the enabler is in scope, and RecordID is
                // read inside that scope.
                using (new AutoIdentityInsertEnabler(_businessEventTableName, SqlDbConnection))
                {
                    _businessEventTableHandle.Target.Rows.Add(businessEvent);
                    _businessEventTableAdaptor.Update(businessEvent);
                    eventId = businessEvent.RecordID;
                }

                // Every line gets the saved event's id as parent before the lines are added to the
                // table and saved in one update.
                businessEventLines.ForEach(r => r.ParentBusinessEventId = eventId.Value);
                businessEventLines.ForEach(
                    r => _businessEventLineTableHandle.Target.Rows.Add(r));
                _businessEventLineTableAdaptor.Update(businessEventLines.ToArray());
            }

            return eventId;
        }

        protected bool IsHistoricalSaleLine(PremierWindowOwner entryWindow)
        {
            // When line of a sales history
            return PremierWindowOwner.HistInvoice == entryWindow;
        }

        protected bool IsHistoricalPurchaseLine(PremierWindowOwner entryWindow)
        {
            // When line of a purchase history
            return PremierWindowOwner.HistBill == entryWindow;
        }
        
        /// <summary>
        /// The base class is disposed first. The adapters and table handles are released only on
        /// explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _businessEventTableAdaptor.Dispose();
                _businessEventLineTableAdaptor.Dispose();
                _activitySlipTransactionTableAdapter.Dispose();
                _activitySlipTransactionLineTableAdapter.Dispose();
                _activityTransactionTableAdapter.Dispose();
                _activityTransactionLineTableAdapter.Dispose();
                _businessEventTableHandle.Dispose();
                _businessEventLineTableHandle.Dispose();
            }
        }
    }
}
