/*
 * Migrates legacy sale and purchase invoices, each identified by a set of cash transaction rows,
 * into business events and business event lines. MigrateEvent finds the matching sale/purchase
 * record, builds the event and one line per source line, and adds a freight line when the invoice
 * has freight. With multi-currency on, it nudges line amounts to match the journal and then queues
 * the event and lines in memory tables. PersistEvents later writes the queued events and then the
 * lines, after InitialiseTask has bound every adapter to the connection. Per-event flags and a
 * static running line number are shared between the methods.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using System.Linq;
    using Huxley.Utilities.General;

    using VALNEVIK.Huxley.UpgradeUtility.DataSets;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityTransactionDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityTransactionLineDataSetTableAdapters;

    using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
    using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
    using VALNEVIK.Huxley.API;

    using Huxley.Utilities;

    /// <summary>
    /// Buffers migrated events and lines in data tables across calls to MigrateEvent, so
    /// PersistEvents must be called to write them out. Time billing activity rows are different:
    /// they are inserted at once through their adapters.
    /// </summary>
    public class SaleAndPurchaseBusinessEventMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        /// <summary>
        /// Adapters stay unconnected until InitialiseTask gives them the shared connection.
        /// </summary>
        private readonly BusinessEventTableAdapter _businessEventTableAdaptor;
        private readonly BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
        private readonly ActivityTransactionTableAdapter _activityTransactionTableAdapter;
        private readonly ActivityTransactionLineTableAdapter _activityTransactionLineTableAdapter;

        /// <summary>
        /// Hold the in-memory tables where StoreEvent queues rows until PersistEvents flushes them.
        /// They are created in InitialiseTask.
        /// </summary>
        private readonly DisposableHandle<BusinessEventDataSet.BusinessEventDataTable> _businessEventTableHandle = new DisposableHandle<BusinessEventDataSet.BusinessEventDataTable>();
        private readonly DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable> _businessEventLineTableHandle = new DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable>();

        /// <summary>
        /// Taken from the event adapter's first table mapping and used to scope the identity-insert
        /// block in PersistEvents.
        /// </summary>
        private string _businessEventTableName = string.Empty;
        /// <summary>
        /// Set by MigrateEvent for the event being built and read by CreateBusinessEventLine and
        /// CreateBusinessEvent.
        /// </summary>
        private bool _isHistoricalSale;
        private bool _isHistoricalPurchase;
        private bool _isTimeBilling;

        /// <summary>
        /// Static, so it is shared by every instance. MigrateEvent resets it to 0 before the line
        /// loop, lines raise it to the highest line number seen, and the freight line takes the
        /// next number.
        /// </summary>
        private static int _lineNumber;

        public SaleAndPurchaseBusinessEventMigrationTask()
        {
            _businessEventTableAdaptor = new BusinessEventTableAdapter();
            _businessEventLineTableAdaptor = new BusinessEventLineTableAdapter();
            _activityTransactionTableAdapter = new ActivityTransactionTableAdapter();
            _activityTransactionLineTableAdapter = new ActivityTransactionLineTableAdapter();
        }

        /// <summary>
        /// Returns true only for a non-null row whose entry window passes the base check, whose
        /// InvoiceRecordId is set, and whose sale/purchase record exists with a migratable status
        /// and layout. The window must also be one of the four V2 invoice or history windows. A
        /// missing sale/purchase record logs a warning and falls through to false.
        /// </summary>
        protected bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            if (transactionLine != null && BaseEventTaxTransactionMigrationTask.CanMigrateEntryWindow(transactionLine.EntryWindow) && !transactionLine.IsInvoiceRecordIdNull())
            {
                var salesAndPurchases = GetSaleAndPurchaseByCashId(transactionLine.InvoiceRecordId);
                if (salesAndPurchases == null)
                {
                    UpgradeLogging.WarningList.Add("SalePurchasePM: InvoiceID - " + transactionLine.InvoiceRecordId + " is missing from SaleAndPurchase table.");
                }
                else
                {
                    var type = (PremierWindowOwner)transactionLine.EntryWindow;
                    return CanMigrateSaleAndPurchaseType((PremierSaleAndPurchaseStatusType)salesAndPurchases.Status, (PremierSaleAndPurchaseLayoutType)salesAndPurchases.InvType) &&
                        (type == PremierWindowOwner.SalesV2Invoice || type == PremierWindowOwner.PurchaseV2Invoice || type == PremierWindowOwner.SalesV2History ||
                            type == PremierWindowOwner.PurchaseV2History);
                }
            }

            return false;
        }

        protected bool IsHistoricalSaleLine(PremierWindowOwner entryWindow)
        {
            return PremierWindowOwner.SalesV2History == entryWindow;
        }

        protected bool IsHistoricalPurchaseLine(PremierWindowOwner entryWindow)
        {
            return PremierWindowOwner.PurchaseV2History == entryWindow;
        }

        /// <summary>
        /// Must run before MigrateEvent or PersistEvents: it connects all four adapters, creates
        /// the buffer tables and records the event table name.
        /// </summary>
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);
            _businessEventTableAdaptor.Connection = dbConnection;
            _businessEventLineTableAdaptor.Connection = dbConnection;
            _activityTransactionTableAdapter.Connection = dbConnection;
            _activityTransactionLineTableAdapter.Connection = dbConnection;

            _businessEventTableHandle.Attach(new BusinessEventDataSet.BusinessEventDataTable());
            _businessEventLineTableHandle.Attach(new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable());

            _businessEventTableName = _businessEventTableAdaptor.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// Maps the entry window of the first cash row to an event type. If that type is 7 and the
        /// sale/purchase status is 5, the type becomes 8. Applied and allocated amounts start at
        /// zero, and the Migrate* helpers copy the remaining properties. For time billing layouts
        /// an activity transaction row is inserted right away, and its id is linked to the event,
        /// or the id is set null if none is returned.
        /// </summary>
        protected BusinessEventDataSet.BusinessEventRow CreateBusinessEvent(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow,
            CashTransactionDataSet.CashTransactionRow firstCashTransactionRow)
        {
            var eventType = (int)BusinessEventTypeMapper.GetHuxleyEventType((PremierWindowOwner)firstCashTransactionRow.EntryWindow);
            var huxleyEvent = _businessEventTableHandle.Target.NewBusinessEventRow();
            huxleyEvent.Type = eventType;
            if (7 == eventType && 5 == saleAndPurchaseRow.Status)
                huxleyEvent.Type = 8;

            huxleyEvent.AppliedAmount = decimal.Zero; // default for new events
            huxleyEvent.AppliedAmountForeign = decimal.Zero;
            huxleyEvent.AllocatedAmount = decimal.Zero;
            huxleyEvent.AllocatedAmountForeign = decimal.Zero;
            huxleyEvent.IsExcludedFromReportablePayments = false;

            MigrateSaleAndPurchaseEventProperties(huxleyEvent, saleAndPurchaseRow);
            MigrateEventProperty(huxleyEvent, saleAndPurchaseRow);
            MigrateSaleAndPurchaseInvoicedProperties(huxleyEvent, saleAndPurchaseRow);
            MigrateSaleAndPurchaseEventTradeAccountIdProperty(huxleyEvent, firstCashTransactionRow);
            MigrateTaxablePayments(huxleyEvent);

            if (_isTimeBilling)
            {
                var activityTransactionId = InsertActivityTransaction(saleAndPurchaseRow);

                if (activityTransactionId.HasValue)
                    huxleyEvent.ActivityTransactionId = activityTransactionId.Value;
                else
                    huxleyEvent.SetActivityTransactionIdNull();
            }

            return huxleyEvent;
        }

        /// <summary>
        /// Looks up the first purchase order line matching the parent, item and line number.
        /// Returns null when there is no row or the value is DBNull, and otherwise the id converted
        /// to int.
        /// </summary>
        private int? GetPurchaseOrderItemLineId(int purchaseOrderId, int ItemId, int LineNumber)
        {
            var result = HuxleySQLAccess.ExecuteScalar(
                SqlDbConnection,
                string.Format("SELECT TOP(1) RecordID FROM PurchaseOrderLine WHERE ParentPurchaseOrderId = {0} and ItemId = {1} and LineNumber = {2}",
                    purchaseOrderId,
                    ItemId,
                    LineNumber));

            if (result == null || DBNull.Value == result)
            {
                return null;
            }

            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Builds one event line, or returns null when the line must be skipped. The line type is
        /// adjusted in order: historical sale and purchase lines are forced to 66 or 67, then 13
        /// with status 5 becomes 27, then 18 with an item becomes 19. For an event of type 8, only
        /// lines that end up as 27 are kept. For example, a type 13 line on a status 5 invoice
        /// becomes 27 and survives, while a historical line becomes 66 or 67 and is dropped.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow CreateBusinessEventLine(
            int eventType,
            SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
            SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow lineRow,
            IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows,
            bool isTaxCollected)
        {
            var huxleyEventLine = _businessEventLineTableHandle.Target.NewBusinessEventLineRow();

            var belTypeCode = (int)BusinessEventTypeMapper.GetHuxleySaleAndPurchaseEventLineType(saleAndPurchase, lineRow);
            // When the sale flag is set, the purchase flag may still hold a value from an earlier
            // event, but the sale check comes first so that value is never used.
            if (_isHistoricalSale || _isHistoricalPurchase)
            {
                belTypeCode = _isHistoricalSale
                                  ? 66
                                  : 67;
            }

            if (13 == belTypeCode && 5 == saleAndPurchase.Status)
                belTypeCode = 27;

            if (18 == belTypeCode && !lineRow.IsItemRecordIdNull())
                belTypeCode = 19;

            if (eventType == 8 && belTypeCode != 27)
                return null;

            huxleyEventLine.Type = belTypeCode;
            huxleyEventLine.LineNumber = lineRow.LineNumber;
            if (_lineNumber < huxleyEventLine.LineNumber)
                _lineNumber = huxleyEventLine.LineNumber;

            MigrateCommonLineProperties(huxleyEventLine, lineRow);

            MigrateTaxLineProperties(saleAndPurchase, huxleyEventLine, lineRow, taxInformationRows, isTaxCollected);

            MigrateItemLineProperties(huxleyEventLine, lineRow);

            // For type 27 lines, the unit count is the received quantity. The purchase order line
            // link is set only when the line has an item and a matching purchase order line is
            // found, and is otherwise left unset.
            if (belTypeCode == 27)
            {
                huxleyEventLine.UnitCount = Convert.ToDecimal(lineRow.QtyReceived);

                if (!lineRow.IsItemRecordIdNull())
                {
                    var purchaseOrderLineId = GetPurchaseOrderItemLineId(saleAndPurchase.RecordID, lineRow.ItemRecordId, lineRow.LineNumber);
                    if (purchaseOrderLineId.HasValue)
                        huxleyEventLine.PurchaseOrderItemLineId = purchaseOrderLineId.Value;
                }
            }

            // update the tax basis if the line has a tax code
            if (!huxleyEventLine.IsTaxTransactionIdNull())
            {
                // A null unit count is treated as one unit. The tax-inclusive flag is bit 2 of the
                // invoice's Ivf field, and the foreign amount is used when the task is in
                // multi-currency mode.
                var unitCount = 1m;
                if (!huxleyEventLine.IsUnitCountNull())
                    unitCount = huxleyEventLine.UnitCount;

                var isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, 2);
                var amount = _isMulticurrency ? huxleyEventLine.AmountForeign : huxleyEventLine.Amount;
                UpdateTaxTransactionTaxBasis(huxleyEventLine.TaxTransactionId, amount, isTaxInclusive, taxInformationRows, unitCount);
            }
            return huxleyEventLine;
        }

        /// <summary>
        /// Builds the single freight line for an invoice. It uses type 22 when the invoice record
        /// type is 22 and 16 otherwise, and is numbered one past the highest line number set by
        /// CreateBusinessEventLine. If the invoice produced no lines, the freight line gets number
        /// 1. Tax basis is updated the same way as for ordinary lines.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow CreateFreightLine(
            SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
            IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows,
            bool isTaxCollected)
        {
            var huxleySaleAndPurchaseEventLine = _businessEventLineTableHandle.Target.NewBusinessEventLineRow();

            var eventLineType = 22;
            if (22 != saleAndPurchase.RecordType)
                eventLineType = 16;

            huxleySaleAndPurchaseEventLine.Type = eventLineType;
            huxleySaleAndPurchaseEventLine.LineNumber = _lineNumber + 1; // the freight line is added at the end of the lines list, it's line number is max(line number) + 1

            MigrateFreightLineProperties(huxleySaleAndPurchaseEventLine, saleAndPurchase);
            MigrateFreightTaxLineProperties(saleAndPurchase, huxleySaleAndPurchaseEventLine, taxInformationRows, isTaxCollected);

            // update the tax basis if the line has a tax code
            if (!huxleySaleAndPurchaseEventLine.IsTaxTransactionIdNull())
            {
                var unitCount = 1m;
                if (!huxleySaleAndPurchaseEventLine.IsUnitCountNull())
                    unitCount = huxleySaleAndPurchaseEventLine.UnitCount;

                // get the freight ivf tax inclusive flag value
                var isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, 2);
                var amount = _isMulticurrency ? huxleySaleAndPurchaseEventLine.AmountForeign : huxleySaleAndPurchaseEventLine.Amount;
                UpdateTaxTransactionTaxBasis(huxleySaleAndPurchaseEventLine.TaxTransactionId, amount, isTaxInclusive, taxInformationRows, unitCount);
            }

            // always set IsReimbursed to false
            huxleySaleAndPurchaseEventLine.IsReimbursed = false;
            return huxleySaleAndPurchaseEventLine;
        }

        /// <summary>
        /// Returns the new event id, or null when the sale/purchase record is missing, in which
        /// case a warning is logged and nothing is stored. The steps run in a fixed order: set the
        /// historical and time billing flags, create the event, set the currency rate, initialise
        /// invoice tax info, build the lines, add freight, reconcile amounts, store the event, then
        /// record the id mapping and migrate the journal.
        /// </summary>
        public int? MigrateEvent(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            var cashTransactionSetList = cashTransactionSet.ToList();

            var firstCashRow = BaseEventTaxTransactionMigrationTask.GetFirstCashRowFromSet(cashTransactionSetList);
            // The purchase flag is only evaluated when the sale flag is false, because the two
            // windows are mutually exclusive.
            _isHistoricalSale = IsHistoricalSaleLine((PremierWindowOwner)firstCashRow.EntryWindow);
            if (!_isHistoricalSale)
            {
                _isHistoricalPurchase = IsHistoricalPurchaseLine((PremierWindowOwner)firstCashRow.EntryWindow);
            }

            var invoiceLines = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();

            var salesAndPurchaseRow = GetSaleAndPurchaseByCashId(firstCashRow.InvoiceRecordId);
            if (salesAndPurchaseRow == null)
            {
                UpgradeLogging.WarningList.Add("SalePurchasePM: InvoiceID - " + firstCashRow.InvoiceRecordId + " is missing from SaleAndPurchase table.");
                return null;
            }

            _isTimeBilling = IsTimebillingLayoutType((PremierSaleAndPurchaseLayoutType)salesAndPurchaseRow.InvType);

            // upgrades/maps the SP parent event
            var batchEvent = CreateBusinessEvent(salesAndPurchaseRow, firstCashRow);

            var taxInformationRows = GetTaxInformationByEventRecordId(firstCashRow.InvoiceRecordId).ToList();
            var isTaxCollected = GetIsTaxCollectedEvent((PremierWindowOwner)firstCashRow.EntryWindow);

            // get the SP lines
            var salesAndPurchaseLines = GetSaleAndPurchaseLineByParentId(salesAndPurchaseRow.RecordID).ToList();

            // Without a currency tag, or when the tag lookup finds nothing, the rate stays 1 and
            // multi-currency mode is off. A found tag with a rate of zero or below aborts the
            // migration with a fatal exception.
            var isIFRS = false;
            var rate = 1m;
            if (!salesAndPurchaseRow.IsCurrencyTagRecordIdNull())
            {
                var exchangeRate = GetForeignCurrencyTag(salesAndPurchaseRow.CurrencyTagRecordId);
                if (exchangeRate != null)
                {
                    rate = (decimal)exchangeRate.ExchangeRate;
                    if (rate <= 0m)
                    {
                        throw new HuxleyUpgraderException(ExceptionCodes.MigrationFatalException, "SaleAndPurchase: " + salesAndPurchaseRow.RecordID + ". Exchange Rate must be greater than zero.");
                    }

                    isIFRS = true;
                }
            }

            // Called before any line is built, because CreateBusinessEventLine and
            // CreateFreightLine choose between the foreign and local amount by multi-currency
            // mode.
            SetMultiCurrencyInfo(isIFRS, rate);

            InitializeInvoiceTaxInfo(salesAndPurchaseRow, salesAndPurchaseLines, taxInformationRows);
            // Reset here because the line counter is static and would otherwise carry over the
            // previous invoice's highest line number.
            _lineNumber = 0;
            foreach (var lineRow in salesAndPurchaseLines)
            {
                var billingLine = CreateBusinessEventLine(batchEvent.Type, salesAndPurchaseRow, lineRow, taxInformationRows, isTaxCollected);

                if (null != billingLine)
                {
                    // Only time billing events have an activity transaction id, so only their
                    // lines get a matching activity transaction line.
                    if (!batchEvent.IsActivityTransactionIdNull())
                        InsertActivityTransactionLine(billingLine, batchEvent.ActivityTransactionId, lineRow);
                    invoiceLines.Add(billingLine);
                }
            }

            // Type 8 events keep only type 27 lines, so freight is not added to them.
            if (salesAndPurchaseRow.HasFreight && 8 != batchEvent.Type)
            {
                // create the freight line and add it to the group of billing lines for the event
                var freightLine = CreateFreightLine(salesAndPurchaseRow, taxInformationRows, isTaxCollected);
                invoiceLines.Add(freightLine);
            }

            if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && !batchEvent.IsForeignCurrencyIdNull())
            {
                // After the journal rounding correction, the event's cached local amount is
                // recomputed as the sum of line amounts. Lines of types 15, 14, 21 and 20 are
                // excluded, and a null amount counts as zero. The event is updated and logged only
                // when this sum differs.
                ApplyJournalRoundingDistributionToLines(invoiceLines, cashTransactionSetList);
                var cachedAmount = invoiceLines.Where(a => !a.Type.In(new[] { 15, 14, 21, 20 })).Sum(a => a.IsAmountNull() ? decimal.Zero : a.Amount);

                if (batchEvent.CachedAmount != cachedAmount)
                {
                    batchEvent.CachedAmount = cachedAmount;
                    UpgradeLogging.AddDebug("[MC] Local amount for Sales/Purchase event '{0}' '{1}' adjusted to the journal amount.",
                        batchEvent.RecordID,
                        batchEvent.IsDescriptionNull() ? "" : batchEvent.Description);
                }
            }
            var eventId = StoreEvent(batchEvent, invoiceLines);
            UpdateMigratedEventId(eventId, salesAndPurchaseRow);

            // A null event id is recorded as -1, so the mapper still gets an entry for every
            // sale/purchase handled past the missing-record check.
            UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.Add(salesAndPurchaseRow.RecordID, eventId ?? -1);

            JournalTransactionMigrator.MigrateJournalTransaction(cashTransactionSetList, eventId);

            return eventId;
        }

        /// <summary>
        /// Groups lines by account and compares the absolute sums with the journal rows, excluding
        /// rows with line number 0, for the same accounts. The correction applies only where the
        /// foreign totals match but the local totals differ. The first line for the account absorbs
        /// the difference. For example, lines of 10.00 and 5.01 against a journal total of 15.00
        /// give a difference of -0.01, and the first line becomes 9.99. If that line is negative,
        /// the difference is applied with the sign reversed.
        /// </summary>
        private static void ApplyJournalRoundingDistributionToLines(
            IReadOnlyCollection<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLines,
            IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSetList)
        {
            var belAccountTotal = businessEventLines
                .Where(a => !a.IsAccountIdNull())
                .GroupBy(bel => bel.AccountId)
                .Select(g => new { Id = g.Key, Amount = Math.Abs(g.Sum(a => a.Amount)), AmountForeign = Math.Abs(g.Sum(a => a.AmountForeign)), })
                .ToDictionary(i => i.Id, i => i);

            var jntAccountTotal = cashTransactionSetList
                .Where(a => a.LineNumber != 0 && belAccountTotal.ContainsKey(a.AccountRecordId))
                .GroupBy(jl => jl.AccountRecordId)
                .Select(g => new { Id = g.Key, Amount = g.Sum(a => a.Amount), AmountForeign = g.Sum(a => a.AmountForeign), })
                .Where(a => a.AmountForeign == belAccountTotal[a.Id].AmountForeign && a.Amount != belAccountTotal[a.Id].Amount);

            foreach (var g in jntAccountTotal)
            {
                var diffAmount = g.Amount - belAccountTotal[g.Id].Amount;
                var businessEventLine = businessEventLines.First(a => !a.IsAccountIdNull() && (a.AccountId == g.Id));
                businessEventLine.Amount += businessEventLine.Amount > 0 ? diffAmount : -diffAmount;
            }
        }

        /// <summary>
        /// Queues the event and its lines in the buffer tables without writing them, and returns
        /// null for a null event. Each line's parent id is set to the event's RecordID as read
        /// after the event row is added to its table.
        /// </summary>
        protected int? StoreEvent(BusinessEventDataSet.BusinessEventRow businessEvent, IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLines)
        {
            if (businessEvent == null)
            {
                return null;
            }

            businessEvent.IsExcludedFromReportablePayments = false;

            _businessEventTableHandle.Target.Rows.Add(businessEvent);

            int eventId = businessEvent.RecordID;
            var businessEleList = businessEventLines.ToList();
            businessEleList.ForEach(r => r.ParentBusinessEventId = eventId);
            businessEleList.ForEach(r => _businessEventLineTableHandle.Target.Rows.Add(r));

            return eventId;
        }

        /// <summary>
        /// Writes all queued events and then all queued lines, so the events that lines point to by
        /// parent id are saved first. The event update runs inside the identity-insert scope for
        /// the event table. Each table is cleared after its update so the next batch starts empty.
        /// </summary>
        internal void PersistEvents()
        {
            using (new AutoIdentityInsertEnabler(_businessEventTableName, SqlDbConnection))
            {
                _businessEventTableAdaptor.Update(_businessEventTableHandle.Target);
                _businessEventTableHandle.Target.Clear();
            }

            _businessEventLineTableAdaptor.Update(_businessEventLineTableHandle.Target);
            _businessEventLineTableHandle.Target.Clear();
        }

        /// <summary>
        /// True only for the purchase invoice and sales history windows.
        /// </summary>
        private static bool GetIsTaxCollectedEvent(PremierWindowOwner type)
        {
            return type == PremierWindowOwner.PurchaseV2Invoice || type == PremierWindowOwner.SalesV2History;
        }

        /// <summary>
        /// Inserts an activity transaction dated from the invoice and returns the identity read
        /// back on the same connection. The select must follow the insert directly to pick up that
        /// row's id.
        /// </summary>
        private int? InsertActivityTransaction(SaleAndPurchaseDataSet.SaleAndPurchaseRow spRow)
        {
            _activityTransactionTableAdapter.Insert(spRow.Date);

            return MigrateStepHelpers.SelectIdentity(SqlDbConnection);
        }

        /// <summary>
        /// Copies the line amount, unit count, unit amount (as a double quote) and cost of goods
        /// into a new activity transaction line under the given parent. The rate and charge rate
        /// are always passed as null, and the billable id is null when the line has no activity.
        /// </summary>
        private void InsertActivityTransactionLine(
            BusinessEventLineAutoInsertDataSet.BusinessEventLineRow belRow,
            int parentId,
            SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow lineRow)
        {
            decimal? amount = belRow.Amount;
            decimal? units = belRow.UnitCount;
            decimal? rate = null;
            decimal? chargeRate = null;
            double? quote = null;
            if (!belRow.IsUnitAmountNull())
            {
                quote = (double)belRow.UnitAmount;
            }

            decimal? actualCost = lineRow.CogsAmount;

            int? legacyBillableId = null;

            if (!belRow.IsActivityIdNull())
                legacyBillableId = belRow.ActivityId;

            _activityTransactionLineTableAdapter.Insert(
                legacyBillableId,
                parentId,
                amount,
                units,
                rate,
                chargeRate,
                quote,
                actualCost);
        }

        /// <summary>
        /// Managed resources are released only when disposing is true. The buffer tables and all
        /// four adapters are disposed after the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
            {
                return;
            }

            _businessEventLineTableHandle.Dispose();
            _businessEventTableHandle.Dispose();
            _businessEventTableAdaptor.Dispose();
            _businessEventLineTableAdaptor.Dispose();
            _activityTransactionTableAdapter.Dispose();
            _activityTransactionLineTableAdapter.Dispose();
        }
    }
}
