/*
 * Converts one group of legacy cash transaction rows into a cash receipt allocation. It does this
 * by rewriting BusinessEvent, BusinessEventLine and SaleOrder rows that an earlier step already
 * migrated. MigrateEvent first drops groups that fail the entry-window, finance-charge or
 * currency-component checks. It then walks the rows: the row with LineNumber 0 finds and retypes
 * the parent receipt event. Every other row resolves its InvoiceRecordId to an open sale order or
 * an invoice and adds its signed amount to that record's totals. Changed rows collect in three
 * lists that are written at the end through the adapters the caller passed in. InitialiseTask must
 * run before MigrateEvent, because the lookup queries and the currency helper depend on the
 * connection it stores.
 */
using System;
using System.Linq;

using System.Collections.Generic;
using System.Data.SqlServerCe;

using VALNEVIK.Huxley.Utilities;

using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderAutoInsertDataSetTableAdapters;
using BusinessEventAutoInsertDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSet;
using BusinessEventLineAutoInsertDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSet;
using SaleOrderAutoInsertDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderAutoInsertDataSet;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
	public class CashReceiptAllocationMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        #region Fields

        /// <summary>
        /// Adapters copied from MigrateEvent's ref arguments; the Update helpers and
        /// InsertSaleOrder read these fields, so they are null until MigrateEvent passes its guard.
        /// </summary>
        private BusinessEventTableAdapter _businessEventTableAdaptor;
        private BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
        private SaleOrderTableAdapter _saleOrderTableAdaptor;

        /// <summary>
        /// Connection stored by InitialiseTask and used by every Get...ById query below.
        /// </summary>
        private SqlCeConnection _sqlConnection;
        /// <summary>
        /// Holds every SaleOrder row this task creates; rows are added in InsertSaleOrder and stay
        /// in this table across MigrateEvent calls on the same instance.
        /// </summary>
        private readonly SaleOrderAutoInsertDataSet.SaleOrderDataTable _saleOrderTable = new SaleOrderAutoInsertDataSet.SaleOrderDataTable();

        /// <summary>
        /// Created in InitialiseTask; MigrateEvent uses it only for currency-tagged groups, to
        /// check that all components are already migrated.
        /// </summary>
        private CashTransactionTaskHelper _cashTransactionTaskHelper;

        #endregion

        /// <summary>
        /// Must be called before MigrateEvent: it sets the connection used for lookups and builds
        /// the currency helper from that same connection.
        /// </summary>
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);
            _sqlConnection = dbConnection;
            _cashTransactionTaskHelper = new CashTransactionTaskHelper(_sqlConnection);
        }

        /// <summary>
		/// Simple check of the Entry Window value.
		/// </summary>
		/// <param name="transactionLine"></param>
		/// <returns></returns>
		protected bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // All three conditions must hold: the row is present, its EntryWindow passes the
            // shared entry-window check, and it is exactly the Trans window; the && chain stops at
            // null before the field reads.
            return transactionLine != null &&
                BaseEventTaxTransactionMigrationTask.CanMigrateEntryWindow(transactionLine.EntryWindow) &&
                (int)EntryWindow.Trans == transactionLine.EntryWindow;
        }

        /// <summary>
        /// Determines if the Invoice is Applied - 
        /// This is the only type we can actaully handle to keep integrity...
        /// </summary>
        /// <param name="invId"></param>
        /// <returns></returns>
        protected bool CanMigrateLine(int invId)
        {
            // A line qualifies if its id matches a BusinessEvent of type Invoice; otherwise a
            // second query tries the SaleOrder table with the same id, so up to two queries run
            // per call.
            var isOk = (this.GetBusinessEventRowById(invId, HuxleyEventType.Invoice) != null);
            if (!isOk)
            {
                isOk = (GetSaleOrderRowById(invId) != null);
            }

            return isOk;
        }

        /// <summary>
        /// Cash receipt based on transaction data
        /// </summary>
        /// <param name="cashTransactionSet"></param>
        /// <returns></returns>
        private static bool IsFinancialChargeTransaction(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            // There'll be 2 for all Groups
            var numTransactions = cashTransactionSet.Count();
            // Only two-row groups can be finance charges; a group of three or one returns false
            // without reading any rows.
            if (2 != numTransactions)
            {
                return false;
            }

            var firstCashTrans = GetFirstCashRowFromSet(cashTransactionSet);
            var secondCashTrans = GetSecondCashRowFromSet(cashTransactionSet);
            // The first row's journal is kept as the enum so it can be compared to the second
            // row's raw int and to the journal constants below.
            var source1 = (PremierSourceJournal)firstCashTrans.SourceJournal;
            // Check for grouped settings
            if ((int)source1 != secondCashTrans.SourceJournal)
            {
                return false;
            }

            // A finance charge here means both rows share a Receipt or Spend journal and neither
            // row points at an invoice; MigrateEvent skips such groups entirely.
            return firstCashTrans.IsInvoiceRecordIdNull() && secondCashTrans.IsInvoiceRecordIdNull() && ((PremierSourceJournal.ReceiptJrnl == source1) || (PremierSourceJournal.SpendJrnl == source1));
        }

        #region IMigrationTask Members

        protected bool IsTransferFromDeposit(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            // There'll be 2 for all Groups
            var numTransactions = cashTransactionSet.Count();
            if (2 != numTransactions)
            {
                return false;
            }

            var firstCashTrans = GetFirstCashRowFromSet(cashTransactionSet);
            var secondCashTrans = GetSecondCashRowFromSet(cashTransactionSet);

            // True only for two-row groups whose first row is in the receipt journal and where
            // both rows carry an InvoiceRecordId; MigrateEvent then creates a SaleOrder instead of
            // adding to the invoice's applied amounts.
            return ((int)PremierSourceJournal.ReceiptJrnl == firstCashTrans.SourceJournal) && !firstCashTrans.IsInvoiceRecordIdNull() && !secondCashTrans.IsInvoiceRecordIdNull();
        }

        #endregion

        #region MigrateEvent Private Fields

        protected BusinessEventAutoInsertDataSet.BusinessEventRow GetBusinessEventRowById(int recordId,
            HuxleyEventType? rType = null)
        {
            var table = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();

            // With a type, only an event of that type matches; without one, any event type with
            // the RecordID is returned, which is how MigrateEvent loads the parent receipt.
            var queryString = rType.HasValue
                                  ? $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId} AND Type = {(int)rType.Value}"
                                  : $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId}";


            HuxleySQLAccess.GetData2(table, _sqlConnection, queryString);
            // Returns null when no row matches; callers test for null rather than catching.
            return table.FirstOrDefault();
        }

        // By combining the eventId and the lineNumber, we can get a single business event line of a business event.
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow GetBusinessEventLineRowByParentIdAndLineNumber(int eventId, int lineNumber)
        {
            var table = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();

            // The pair (ParentBusinessEventId, LineNumber) lets a cash transaction detail line be
            // matched to the migrated line with the same number under the parent receipt.
            HuxleySQLAccess.GetData2(table, _sqlConnection, $"SELECT * FROM BusinessEventLine WHERE ParentBusinessEventId = {eventId} and LineNumber = {lineNumber}");

            return table.FirstOrDefault();
        }

        protected SaleOrderAutoInsertDataSet.SaleOrderRow GetSaleOrderRowById(int recordId)
        {
            var table = new SaleOrderAutoInsertDataSet.SaleOrderDataTable();
            HuxleySQLAccess.GetData2(table, _sqlConnection, $"SELECT * FROM SaleOrder WHERE RecordID = {recordId}");

            // Null when no SaleOrder has this RecordID.
            return table.FirstOrDefault();
        }

        /// <summary>
        /// Take the BusinessEventRow and convert it to a CashReceipt
        /// </summary>
        /// <param name="allocatedEventRow"></param>
        /// <returns></returns>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow UpdateCashReceiptAllocation(BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow)
        {
            // BusinessEvent update
            allocatedEventRow.Type = (int)HuxleyEventType.CashReceiptAllocation;
            // Only the Type changes; the row is modified in place and returned, and the caller
            // still has to add it to an update list for it to reach the database.
            return allocatedEventRow;
        }

        /// <summary>
        /// Take the Invoice BusinessEventLine and convert it to a CashReceiptAllocation.
        /// </summary>
        /// <param name="cashReceiptAllocLineRow">The cash receipt allocation line row</param>
        /// <param name="saleOrderId">The Sale Order ID</param>
        /// <param name="saleEventId">The source business event ID</param>
        /// <param name="updateMode">0 = invoice then subsequently updated to 1 =Quote|Order then subsequently updated to 2 .</param>
        /// <returns></returns>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow UpdateCashReceiptAllocationLine(BusinessEventLineAutoInsertDataSet.BusinessEventLineRow cashReceiptAllocLineRow, int? saleOrderId, int? saleEventId, int updateMode)
        {
            // Modes 0 and 1 apply the same change. Mode 2 links to a sale order instead of a sale
            // event. Any other value leaves the row unchanged. A null id skips only the link and
            // still sets the Type.
            switch (updateMode)
            {
                // Initial Update
                case 0:
                    if (saleEventId.HasValue)
                    {
                        cashReceiptAllocLineRow.SaleEventId = saleEventId.Value;
                    }

                    cashReceiptAllocLineRow.Type = (int)HuxleyEventType.SaleTransition;
                    break;
                // Cash Received -> Invoice
                case 1:
                    if (saleEventId.HasValue)
                    {
                        cashReceiptAllocLineRow.SaleEventId = saleEventId.Value;
                    }

                    cashReceiptAllocLineRow.Type = (int)HuxleyEventType.SaleTransition;
                    break;
                // Cash Received -> Order (but from an Invoice)
                case 2:
                    if (saleOrderId.HasValue)
                    {
                        cashReceiptAllocLineRow.SaleOrderId = saleOrderId.Value;
                    }

                    cashReceiptAllocLineRow.Type = (int)HuxleyEventType.SaleOrderTransition;
                    break;
            }

            return cashReceiptAllocLineRow;
        }

        /// <summary>
        /// Runs when a deposit transfer has created a new SaleOrder; it moves the deposit payment
        /// lines recorded for this sale event onto that order.
        /// </summary>
        protected void UpdatedDepositeEventLines(int saleEventId, int saleOrderId, DateTime dateOccurred, decimal appliedAmount, ref List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> eventLineRows)
        {
            List<OrderDepositInfo> depositInfoList;
            // Sale events with no recorded deposits have nothing to move, so no query runs.
            if (!UpgradeVersionLegacyToV1Helper.OrderDepositList.TryGetValue(saleEventId, out depositInfoList))
            {
                return;
            }

            // Loads every line linked to the sale event; only lines listed as deposit payments are
            // changed below, matched on both payment event id and line number.
            var sqlStatement = $"SELECT * FROM BusinessEventLine WHERE SaleEventId = {saleEventId}";
            var table = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            HuxleySQLAccess.GetData2(table, _sqlConnection, sqlStatement);
            foreach (BusinessEventLineAutoInsertDataSet.BusinessEventLineRow line in table)
            {
                // Example: a deposit entry with PaymentEventId 40 and LineNumber 2 matches only
                // the line whose ParentBusinessEventId is 40 and LineNumber is 2.
                if (depositInfoList.Any(x => x.PaymentEventId == line.ParentBusinessEventId && x.LineNumber == line.LineNumber))
                {
                    // This line is included in Order Deposit list
                    line.SetSaleEventIdNull();
                    line.SaleOrderId = saleOrderId;
                    var lineType = line.Type;
                    // A line that was a deposit transition becomes an order-to-invoice line; any
                    // other matched line becomes a plain order transition.
                    line.Type = (int)HuxleyEventType.SaleDepositTransition == lineType ?
                            (int)HuxleyEventType.SaleOrderToInvoice :
                            (int)HuxleyEventType.SaleOrderTransition;
                    // Matched lines join the caller's line list, so they are written together with
                    // the cash receipt lines at the end of MigrateEvent.
                    eventLineRows.Add(line);
                }
            }
        }

        /// <summary>
        /// Update transaction amounts in to single line amounts using the CashFlow field
        /// </summary>
        /// <param name="transactionLine"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        protected decimal GetTransactionAmountWithSign(CashTransactionDataSet.CashTransactionRow transactionLine, decimal amount)
        {
            // Check if its a debit
            return !(transactionLine.Cf.GetBooleanFromBitFields((int)CashTransactionSummary.Withdrawal)) ? -amount : amount;
        }

        /// <summary>
		/// Main migration mechanics
		/// </summary>
		/// <param name="cashTransactionSet"></param>
		/// <param name="businessEventTableAdaptor"></param>
		/// <param name="businessEventLineTableAdaptor"></param>
		/// <param name="saleOrderTableAdaptor"></param>
		public void MigrateEvent(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet,
            ref BusinessEventTableAdapter businessEventTableAdaptor,
            ref BusinessEventLineTableAdapter businessEventLineTableAdaptor,
            ref SaleOrderTableAdapter saleOrderTableAdaptor)
        {
            // The set is enumerated several times below, by the guard checks and by the main loop.
            cashTransactionSet = cashTransactionSet.ToListWithCheck();
            var firstCashTrans = GetFirstCashRowFromSet(cashTransactionSet);
            // Whole-group guard: the first row must pass CanMigrate, finance-charge pairs are
            // skipped, and a currency-tagged group needs all its components migrated first. If any
            // check fails, nothing is written.
            if (!CanMigrate(firstCashTrans) ||
                IsFinancialChargeTransaction(cashTransactionSet) ||
                (!firstCashTrans.IsCurrencyTagRecordIdNull() && !_cashTransactionTaskHelper.AreAllComponentsMigrated(cashTransactionSet.ToListWithCheck()))
            )
            {
                return;
            }

            // Stored in fields so the helper methods below, including InsertSaleOrder mid-loop,
            // use the caller's adapters.
            _businessEventTableAdaptor = businessEventTableAdaptor;
            _businessEventLineTableAdaptor = businessEventLineTableAdaptor;
            _saleOrderTableAdaptor = saleOrderTableAdaptor;

            var updateBusinessEventRows = new List<BusinessEventAutoInsertDataSet.BusinessEventRow>();
            var updateBusinessEventLineRows = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();
            var updateSaleOrderRows = new List<SaleOrderAutoInsertDataSet.SaleOrderRow>();

            // Set only when a header row (LineNumber 0) maps to an existing event; stays null
            // otherwise, and then no receipt totals are written.
            BusinessEventAutoInsertDataSet.BusinessEventRow updateCashReceipt = null;

            // Parent receipt event id taken from the header row. Detail rows enumerated before the
            // header see it unset and get no receipt line update.
            var parentBusinessEventRecordIdKey = new int?();
            // Seeded from the receipt's stored allocated amounts when the header is read, then
            // increased by each detail row's signed amount.
            var totalAllocatedAmount = 0.0M;
            var totalAllocatedAmountForeign = 0.0M;
            var isAllocatingFromDeposit = this.IsTransferFromDeposit(cashTransactionSet);
            // Makes sure only the first detail row without an InvoiceRecordId gets the deposit
            // (mode 1) treatment in each group.
            var isOrderFromDepositAdded = false;
            // Set from the parent receipt's ForeignCurrencyId; it decides whether allocations are
            // converted from the foreign amount using the target's exchange rate.
            var isThereForeignCash = false;
            #region Check each CashTransaction and determine if
            // a) Its the BusinessEvent which whose details will be updated into a CashReceipt
            // b) Its a general line, must find the associated SourceCashTransaction (BEvent)
            // c) Account for Deposit transfers which need a SaleOrder and BusinessEventLine Update (see point b)
            foreach (CashTransactionDataSet.CashTransactionRow ct in cashTransactionSet)
            {
                // Used for SaleOrder / Invoice cases
                int? possibleTargetInvoiceId = new int?();
                // Used for Invoice (salesTransaction)
                int? sourceSaleEventId = new int?();
                // Used for SaleOrder (quote or dep)
                int? sourceSaleOrder = new int?();
                // Reset for each row. 0 links a line to an invoice sale event, 1 to a deposit's
                // sale event, and 2 to a sale order; it is passed on to
                // UpdateCashReceiptAllocationLine.
                var lineUpdateMode = 0;
                BusinessEventAutoInsertDataSet.BusinessEventRow updateSaleInvoice = null;
                SaleOrderAutoInsertDataSet.SaleOrderRow updateSaleOrder = null;

                var transAmount = this.GetTransactionAmountWithSign(ct, ct.Amount);
                var transAmountForeign = this.GetTransactionAmountWithSign(ct, ct.AmountForeign);

                // The header row identifies the cash receipt itself; CashEventIdMapper maps its
                // cash RecordID to the BusinessEvent that was created for it earlier.
                if (0 == ct.LineNumber)
                {
                    if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(ct.RecordID, out CashEventInfo cashEventInfo))
                    {
                        sourceSaleEventId = cashEventInfo.BusinessEventId;
                    }

                    if (sourceSaleEventId.HasValue)
                    {
                        parentBusinessEventRecordIdKey = sourceSaleEventId;
                        updateCashReceipt = this.GetBusinessEventRowById(sourceSaleEventId.Value);
                        if (updateCashReceipt != null)
                        {
                            updateCashReceipt = this.UpdateCashReceiptAllocation(updateCashReceipt);
                            // Existing allocated amounts are kept as the starting totals, so the
                            // receipt ends with its prior amount plus every detail row's amount.
                            totalAllocatedAmount = !updateCashReceipt.IsAllocatedAmountNull() ? updateCashReceipt.AllocatedAmount : totalAllocatedAmount;
                            totalAllocatedAmountForeign = !updateCashReceipt.IsAllocatedAmountForeignNull() ? updateCashReceipt.AllocatedAmountForeign : totalAllocatedAmountForeign;
                            isThereForeignCash = !updateCashReceipt.IsForeignCurrencyIdNull();
                        }
                    }
                }

                //	a)
                // ------
                if (0 != ct.LineNumber)
                {
                    // Only rows whose invoice id matches an invoice event or a sale order get a
                    // target; others keep possibleTargetInvoiceId null and skip the target update.
                    if (!ct.IsInvoiceRecordIdNull() && CanMigrateLine(ct.InvoiceRecordId))
                    {
                        // This can be a SourceSale Id (which will be BusinessEvent)
                        // OR a Sale / Quote / Deposit Id (which will be SaleAndPurch.
                        possibleTargetInvoiceId = ct.InvoiceRecordId;
                    }

                    if (possibleTargetInvoiceId.HasValue)
                    {
                        var saleAndPurchRow = GetSaleAndPurchaseByCashId(possibleTargetInvoiceId.Value);
                        // An open SALE record is treated as a quote, order or deposit (sale order
                        // path, mode 2). Any other SALE record is treated as an invoice (mode 0).
                        // Non-sale records or a null result update no target.
                        if (null != saleAndPurchRow &&
                            (int)RecordType.SALE == saleAndPurchRow.RecordType &&
                            (int)PurchaseOrderStatus.Open == saleAndPurchRow.Status)
                        {
                            // It is a Sale
                            // Quote / Order / Deposit
                            lineUpdateMode = 2;
                            sourceSaleOrder = new int?(saleAndPurchRow.RecordID);
                            updateSaleOrder = this.GetSaleOrderRowById(sourceSaleOrder.Value);
                            if (updateSaleOrder != null)
                            {

                                // Foreign allocation is the order's existing foreign allocation
                                // plus this row's signed foreign amount, or just this row's amount
                                // when none is stored.
                                var allocAmountForeign = !updateSaleOrder.IsAllocatedAmountForeignNull() ? updateSaleOrder.AllocatedAmountForeign + transAmountForeign : transAmountForeign;
                                var forexTest = transAmount;
                                if (isThereForeignCash)
                                {
                                    // In foreign-currency receipts the local amount is derived
                                    // from the foreign one. Example: 100 foreign at rate 1.5 gives
                                    // 66.666…, which rounds to 66.67; a null rate is treated as 1.
                                    forexTest = decimal.Round(transAmountForeign / (!updateSaleOrder.IsCurrencyExchangeRateNull() ? (decimal)updateSaleOrder.CurrencyExchangeRate : 1), 2, MidpointRounding.AwayFromZero);
                                }
                                var allocAmount = !updateSaleOrder.IsAllocatedAmountNull() ? updateSaleOrder.AllocatedAmount + forexTest : forexTest;
                                // When the foreign side now exactly equals the order total but
                                // rounding left the local side off, the local amount is forced to
                                // CachedAmount. Example: two 66.67 payments against a 133.33 total
                                // give 133.34, which is set back to 133.33.
                                if (isThereForeignCash && updateSaleOrder.CachedAmountForeign == allocAmountForeign && allocAmount != updateSaleOrder.CachedAmount)
                                {
                                    UpgradeLogging.AddDebug("[MC] Close sale order '{0}' when allocating a payment", updateSaleOrder.Description);
                                    allocAmount = updateSaleOrder.CachedAmount;
                                }
                                updateSaleOrder.AllocatedAmount = allocAmount;
                                updateSaleOrder.AllocatedAmountForeign = allocAmountForeign;
                            }
                            else
                            {
                                // No sale order row was found, so the id is cleared and the
                                // receipt line is not linked to a nonexistent order.
                                sourceSaleOrder = null;
                            }
                        }
                        else if (null != saleAndPurchRow && ((int)RecordType.SALE == saleAndPurchRow.RecordType))
                        {
                            // It is an Invoice
                            lineUpdateMode = 0;
                            sourceSaleEventId = new int?(saleAndPurchRow.RecordID);
                            updateSaleInvoice = this.GetBusinessEventRowById(sourceSaleEventId.Value, HuxleyEventType.Invoice);
                            if (updateSaleInvoice != null)
                            {
                                // Normal payments add to the invoice's applied amounts using the
                                // same conversion and closing rule as the sale order branch.
                                // Deposit transfers instead create a new order carrying this row's
                                // amounts.
                                if (!isAllocatingFromDeposit)
                                {
                                    var allocAmountForeign = !updateSaleInvoice.IsAppliedAmountForeignNull() ? updateSaleInvoice.AppliedAmountForeign + transAmountForeign : transAmountForeign;
                                    var forexTest = transAmount;
                                    if (isThereForeignCash)
                                    {
                                        forexTest = decimal.Round(transAmountForeign / (!updateSaleInvoice.IsCurrencyExchangeRateNull() ? updateSaleInvoice.CurrencyExchangeRate : 1), 2, MidpointRounding.AwayFromZero);
                                    }
                                    var allocAmount = !updateSaleInvoice.IsAppliedAmountNull() ? updateSaleInvoice.AppliedAmount + forexTest : forexTest;
                                    if (isThereForeignCash && updateSaleInvoice.CachedAmountForeign == allocAmountForeign && allocAmount != updateSaleInvoice.CachedAmount)
                                    {
                                        UpgradeLogging.AddDebug("[MC] Close Invoice '{0}' when allocating a payment", updateSaleInvoice.Description);
                                        allocAmount = updateSaleInvoice.CachedAmount;
                                    }
                                    updateSaleInvoice.AppliedAmount = allocAmount;
                                    updateSaleInvoice.AppliedAmountForeign = allocAmountForeign;
                                }
                                else
                                {
                                    // The new order copies the invoice's details and takes this
                                    // row's signed amounts as its allocated amounts; it is
                                    // inserted immediately so its identity can be linked.
                                    var newOrder = this.CreateSaleOrder(updateSaleInvoice, transAmount, transAmountForeign);
                                    var saleOrderIdentity = this.InsertSaleOrder(newOrder);
                                    if (saleOrderIdentity.HasValue)
                                    {
                                        updateSaleInvoice.SourceSaleOrderId = saleOrderIdentity.Value;
                                        // The order must exist before this call, because the
                                        // deposit lines are relinked to its new identity.
                                        this.UpdatedDepositeEventLines(sourceSaleEventId.Value, saleOrderIdentity.Value, ct.TransDate, transAmount, ref updateBusinessEventLineRows);
                                    }
                                }
                            }
                            else
                            {
                                // No invoice event was found, so the id is cleared and the receipt
                                // line gets no sale event link.
                                sourceSaleEventId = null;
                            }
                        }
                    }

                    //	c)
                    // ------
                    if (ct.IsInvoiceRecordIdNull() && !isOrderFromDepositAdded)
                    {
                        // A detail row without an invoice id may be a transfer from a deposit; the
                        // next cash record in the set is mapped to its business event, and only
                        // the first such row per group is handled.
                        var depositCashTransactionId = this.GetValidNextSetIdCashRecordId(ct);
                        if (depositCashTransactionId.HasValue)
                        {
                            if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(depositCashTransactionId.Value, out CashEventInfo newCashEventInfo))
                            {
                                sourceSaleEventId = newCashEventInfo.BusinessEventId;
                            }

                            if (sourceSaleEventId.HasValue)
                            {
                                // Mode 1 links the receipt line to the deposit's sale event
                                // through sourceSaleEventId.
                                lineUpdateMode = 1;
                                isOrderFromDepositAdded = true;
                            }
                        }
                    }

                    // Add the businessEvents
                    if (updateSaleInvoice != null)
                    {
                        // The invoice is queued even in the deposit case, so a SourceSaleOrderId
                        // set above gets saved.
                        updateBusinessEventRows.Add(updateSaleInvoice);
                    }

                    // Add the SaleOrders
                    if (updateSaleOrder != null)
                    {
                        updateSaleOrderRows.Add(updateSaleOrder);
                    }

                    // Inc totals
                    totalAllocatedAmount += transAmount;
                    totalAllocatedAmountForeign += transAmountForeign;


                    //	b)
                    // ------
                    if (parentBusinessEventRecordIdKey.HasValue)
                    {
                        // The matching receipt line is found by parent event id and this row's
                        // line number; if it does not exist, nothing is queued for this row.
                        BusinessEventLineAutoInsertDataSet.BusinessEventLineRow updateCashReceiptLine = GetBusinessEventLineRowByParentIdAndLineNumber(parentBusinessEventRecordIdKey.Value, ct.LineNumber);

                        if (updateCashReceiptLine != null)
                        {
                            updateCashReceiptLine = this.UpdateCashReceiptAllocationLine(updateCashReceiptLine, sourceSaleOrder, sourceSaleEventId, lineUpdateMode);
                            updateBusinessEventLineRows.Add(updateCashReceiptLine);
                        }
                    }
                }
            }
            #endregion

            // Finally Update the allocated amount for the parent Receipt (using the child totals)
            if (updateCashReceipt != null)
            {
                // Totals replace the receipt's allocated amounts, since they already include the
                // values read from the header.
                updateCashReceipt.AllocatedAmount = totalAllocatedAmount;
                updateCashReceipt.AllocatedAmountForeign = totalAllocatedAmountForeign;
                updateBusinessEventRows.Add(updateCashReceipt);
            }

            // Perform the DB updates
            this.UpdateBusinessEventRows(updateBusinessEventRows);
            this.UpdateBusinessEventLineRows(updateBusinessEventLineRows);
            this.UpdateSaleOrderRows(updateSaleOrderRows);
        }

        /// <summary>
        /// Builds an unattached row from _saleOrderTable; nothing is saved until InsertSaleOrder
        /// adds it to the table and updates.
        /// </summary>
        protected SaleOrderAutoInsertDataSet.SaleOrderRow CreateSaleOrder(BusinessEventAutoInsertDataSet.BusinessEventRow eventRow, decimal appliedAmount, decimal appliedAmountForeign)
        {
            var saleOrderRow = _saleOrderTable.NewSaleOrderRow();
            saleOrderRow.DateOccurred = eventRow.DateOccurred;
            saleOrderRow.Description = eventRow.Description;
            saleOrderRow.ReferenceForCard = eventRow.ReferenceForCard;
            saleOrderRow.DeliveryIntention = eventRow.DeliveryIntention;
            // Nullable invoice fields are copied only when set, so the new row leaves them at its
            // own defaults otherwise.
            if (!eventRow.IsAddressNull())
            {
                saleOrderRow.Address = eventRow.Address;
            }
            // A memo of "Paid" becomes "Paid - Created by Migrator"; a null memo becomes "Created
            // by Migrator".
            saleOrderRow.Memo = !eventRow.IsMemoNull() ? eventRow.Memo + " - Created by Migrator" : "Created by Migrator";
            if (!eventRow.IsCommentNull())
            {
                saleOrderRow.Comment = eventRow.Comment;
            }

            if (!eventRow.IsShippingMethodIdNull())
            {
                saleOrderRow.ShippingMethodId = eventRow.ShippingMethodId;
            }

            if (!eventRow.IsCardIdNull())
            {
                saleOrderRow.CardId = eventRow.CardId;
            }
            if (!eventRow.IsCategoryIdNull())
            {
                saleOrderRow.CategoryId = eventRow.CategoryId;
            }
            if (!eventRow.IsReferralSourceIdNull())
            {
                saleOrderRow.ReferralSourceId = eventRow.ReferralSourceId;
            }
            if (!eventRow.IsSalesPersonIdNull())
            {
                saleOrderRow.SalesPersonId = eventRow.SalesPersonId;
            }

            saleOrderRow.AccountId = eventRow.AccountId;
            if (!eventRow.IsCachedAmountNull())
            {
                saleOrderRow.CachedAmount = eventRow.CachedAmount;
            }
            // Foreign cached amounts fall back to 0 when the invoice has none, while local cached
            // amounts are left unset in that case.
            saleOrderRow.CachedAmountForeign = (!eventRow.IsCachedAmountForeignNull()) ? eventRow.CachedAmountForeign : 0.0M;
            if (!eventRow.IsCachedTaxAmountNull())
            {
                saleOrderRow.CachedTaxAmount = eventRow.CachedTaxAmount;
            }
            saleOrderRow.CachedTaxAmountForeign = (!eventRow.IsCachedTaxAmountForeignNull()) ? eventRow.CachedTaxAmountForeign : 0.0M;

            saleOrderRow.AllocatedAmount = appliedAmount;
            saleOrderRow.AllocatedAmountForeign = appliedAmountForeign;

            // Open status and a delivery action are fixed for every migrated order, whatever the
            // invoice's own state.
            saleOrderRow.Status = (int)SaleOrderStatus.OPEN;
            saleOrderRow.DeliveryAction = (int)DeliveryAction.Delivery;

            return saleOrderRow;
        }

        /// <summary>
        /// Returns null only for a null row. Otherwise the row is saved and the identity read back
        /// on the adapter's connection is returned.
        /// </summary>
        protected int? InsertSaleOrder(SaleOrderAutoInsertDataSet.SaleOrderRow saleOrderRow)
        {
            int? sOrderId = null;

            if (saleOrderRow != null)
            {
                // The row joins the shared table, and the whole table is passed to Update below.
                _saleOrderTable.Rows.Add(saleOrderRow);
                // Reads the stored adapter's connection before it is replaced, so MigrateEvent
                // must have set _saleOrderTableAdaptor first.
                MigrateStepHelpers.UpdateIdentityForTable("SaleOrder", _saleOrderTableAdaptor.Connection);
                // The stored adapter is replaced with a new one on SqlDbConnection, and later sale
                // order updates in this run use this new adapter.
                _saleOrderTableAdaptor = new SaleOrderTableAdapter
                {
                    Connection = SqlDbConnection
                };
                _saleOrderTableAdaptor.Update(_saleOrderTable);
                // The identity is read right after the insert on the same connection, so the id
                // returned is that of the row just saved.
                sOrderId = new int?(MigrateStepHelpers.SelectIdentity(_saleOrderTableAdaptor.Connection));
            }
            return sOrderId;
        }

        protected void UpdateBusinessEventLineRows(IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLineRows)
        {
            // Each line row is sent to the adapter separately; an empty list writes nothing.
            businessEventLineRows.ForEach(j => _businessEventLineTableAdaptor.Update(j));
        }

        protected void UpdateBusinessEventRows(IEnumerable<BusinessEventAutoInsertDataSet.BusinessEventRow> businessEventRows)
        {
            // Each event row, including the parent receipt added last, is sent to the adapter
            // separately.
            businessEventRows.ForEach(j => _businessEventTableAdaptor.Update(j));
        }

        protected void UpdateSaleOrderRows(IEnumerable<SaleOrderAutoInsertDataSet.SaleOrderRow> saleOrderRows)
        {
            // The identity call and the adapter replacement run even when the list is empty.
            MigrateStepHelpers.UpdateIdentityForTable("SaleOrder", _saleOrderTableAdaptor.Connection);
            _saleOrderTableAdaptor = new SaleOrderTableAdapter
            {
                Connection = SqlDbConnection
            };
            saleOrderRows.ForEach(j => _saleOrderTableAdaptor.Update(j));
        }

        #endregion
    }
}
