/*
 * Migrates legacy cash transaction sets that pay, refund or allocate sale money into the
 * BusinessEvent model. It links each cash event to the invoices, credits and sale orders it
 * settles, and it recomputes their applied and allocated totals. MigrateEvent is the entry point
 * and must run after InitialiseTask, which stores the connection that every lookup query uses.
 * Line zero of a set chooses the allocated event row and seeds the running totals. Each later line
 * adjusts one linked invoice, credit or order and its matching event line, and all changed rows
 * are written after the loop: events first, then lines, then sale orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderAutoInsertDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Each call to MigrateEvent handles one cash transaction set, and all of that set's writes
    /// happen at the end of that call.
    /// </summary>
    public class SaleAllocationMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        /// <summary>
        /// The three adapters are assigned only when MigrateEvent gets past its skip checks, and
        /// only the Update helpers at the bottom of the class use them.
        /// </summary>
        BusinessEventTableAdapter _businessEventTableAdaptor;
        BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
        SaleOrderTableAdapter _saleOrderTableAdaptor;
        /// <summary>
        /// Set by InitialiseTask. The three Get...ById lookups read it, so calling them before
        /// initialisation would run their queries on a null connection.
        /// </summary>
        SqlCeConnection _sqlConnection;
        /// <summary>
        /// Used only to check whether every component of a foreign-currency set has already been
        /// migrated.
        /// </summary>
        CashTransactionTaskHelper _cashTransactionTaskHelper;
        
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            // The base class is initialised first, and then this task keeps its own copy of the
            // connection and builds the helper on it.
            base.InitialiseTask(dbConnection);

            _sqlConnection = dbConnection;
            _cashTransactionTaskHelper = new CashTransactionTaskHelper(_sqlConnection);
        }

        /// <summary>
        /// True when the row carries no invoice record link.
        /// </summary>
        static bool IsMigrateCash(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            return transactionLine.IsInvoiceRecordIdNull();
        }

        /// <summary>
        /// Matches only a set of exactly two rows in which neither row has an invoice record link.
        /// For example, a three-row set returns false before any row is read. Count() enumerates
        /// the set, which MigrateEvent has already materialised into a list.
        /// </summary>
        private static bool IsFinancialChargeTransaction(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            bool isMigratedLineFound = cashTransactionSet.Count() == 2;
            if(!isMigratedLineFound)
            {
                return false;
            }

            var cashLine = BaseEventTaxTransactionMigrationTask.GetFirstCashRowFromSet(cashTransactionSet);
            var gstLine = BaseEventTaxTransactionMigrationTask.GetSecondCashRowFromSet(cashTransactionSet);

            return cashLine.IsInvoiceRecordIdNull() && gstLine.IsInvoiceRecordIdNull();
        }
        /// <summary>
        /// The raw SourceJournal integer is cast to the enum. Only eX_CashPayment counts as
        /// pay/refund, and that choice later decides whether linked credits are reduced or linked
        /// invoices and orders are increased.
        /// </summary>
        static bool IsMigratePayRefund(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
           PremierSourceJournal sourceJournal = (PremierSourceJournal)transactionLine.SourceJournal;
            return PremierSourceJournal.eX_CashPayment == sourceJournal;
        }

        /// <summary>
        /// A null row is rejected before its EntryWindow is read. The entry window must pass the
        /// shared base check and must also equal the Transaction caption index.
        /// </summary>
        protected bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {            
            return transactionLine != null
                            && BaseEventTaxTransactionMigrationTask.CanMigrateEntryWindow(transactionLine.EntryWindow)
                            && transactionLine.EntryWindow == (int)PremierCaptionIndex.Transaction
                            ;
        }

        /// <summary>
        /// Each call fills a new table, so two calls for the same id give two separate row objects.
        /// Returns the first matching row, or null when none matches; when rType is given, the
        /// event Type must match as well.
        /// </summary>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow GetBusinessEventRowById(int recordId, HuxleyEventType? rType = null)
        {
            BusinessEventAutoInsertDataSet.BusinessEventDataTable businessEventDataTable = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();
            var query = rType.HasValue ? $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId} AND Type = {(int)rType.Value}" :
                                         $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId}";
            HuxleySQLAccess.GetData2(businessEventDataTable, _sqlConnection, query);
            return businessEventDataTable.FirstOrDefault();
        }

        /// <summary>
        /// Finds the event line by its parent event id and its line number; this is how
        /// MigrateEvent matches a cash line to its migrated event line. Returns null when no line
        /// matches.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow GetBusinessEventLineRowByParentIdAndLineNumber(int eventId, int lineNumber)
        {
            BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable businessEventLineDataTable = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            HuxleySQLAccess.GetData2(businessEventLineDataTable, _sqlConnection, $"SELECT * FROM BusinessEventLine WHERE ParentBusinessEventId = {eventId} and LineNumber = {lineNumber}");
            return businessEventLineDataTable.FirstOrDefault();
        }

        /// <summary>
        /// Sale orders are looked up by RecordID, and null is returned when there is no match.
        /// </summary>
        protected SaleOrderAutoInsertDataSet.SaleOrderRow GetSaleOrderRowById(int recordId)
        {
            SaleOrderAutoInsertDataSet.SaleOrderDataTable saleOrderDataTable = new SaleOrderAutoInsertDataSet.SaleOrderDataTable();
            HuxleySQLAccess.GetData2(saleOrderDataTable, _sqlConnection, $"SELECT * FROM SaleOrder WHERE RecordID = {recordId}");
            return saleOrderDataTable.FirstOrDefault();
        }


        /// <summary>
        /// Changes the Type of the row passed in and returns that same row: cash allocation when
        /// isCash is true, invoice allocation otherwise.
        /// </summary>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow UpdateSaleAllocation(
            BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow, bool isCash)
        {
            allocatedEventRow.Type = isCash ? (int)HuxleyEventType.SaleAllocationCash : (int)HuxleyEventType.SaleAllocationInvoice;
            return allocatedEventRow;
        }

        /// <summary>
        /// Links a cash event to the invoice event it pays. It then reuses the first overload with
        /// isCash false, so the row always ends up typed as an invoice allocation.
        /// </summary>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow UpdateSaleAllocation(
            BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow, int saleEventId)
        {
            allocatedEventRow.SaleEventId = saleEventId;
            allocatedEventRow = this.UpdateSaleAllocation(allocatedEventRow, false);
            return allocatedEventRow;
        }
        /// <summary>
        /// Sets the line's target id and line Type. The three checks run in order, so a later
        /// non-null id would overwrite an earlier one. From MigrateEvent, at most one of the three
        /// ids is non-null per call. When all three are null, the row comes back unchanged but is
        /// still queued for update.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow UpdateSaleAllocationLine(
            BusinessEventLineAutoInsertDataSet.BusinessEventLineRow saleAllocationLine, CashTransactionDataSet.CashTransactionRow transactionLine, 
            bool isCash, int? saleEventId, int? saleOrderId, int? cashEventId)
        {
            if (saleEventId.HasValue)
            {
                saleAllocationLine.SaleEventId = saleEventId.Value;
                saleAllocationLine.Type = (int)HuxleyEventLineType.SaleAllocationLineInvoice;
            }
            // A sale order target writes SaleOrderId rather than SaleEventId.
            if (saleOrderId.HasValue)
            {
                saleAllocationLine.SaleOrderId = saleOrderId.Value;
                saleAllocationLine.Type = (int)HuxleyEventLineType.SaleAllocationLineSaleOrder;
            }
            // MigrateEvent passes its per-line saleEventId here. That id is stored in the
            // SaleEventId column too, and isCash (pay/refund) picks the cash line type over the
            // invoice line type.
            if (cashEventId.HasValue)
            {
                saleAllocationLine.SaleEventId = cashEventId.Value;
                saleAllocationLine.Type = isCash ? (int)HuxleyEventLineType.SaleAllocationLineCash : (int)HuxleyEventLineType.SaleAllocationLineInvoice;
            }

            return saleAllocationLine;
        }

        /// <summary>
        /// The sign comes from two rules. Amounts from the cash-payment journal keep their sign and
        /// all others are negated, and the close-transaction bit in Cf flips the result again.
        /// Example: 100 from another journal gives -100, or 100 if the close bit is set; 100 from a
        /// cash payment with the close bit gives -100.
        /// </summary>
        protected decimal GetTransactionAmountWithSign(CashTransactionDataSet.CashTransactionRow transactionLine, decimal amount)
        {
            var isCloseTransaction = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, (int)BaseTransactionMigrationTask.CashTransactionFlag.CloseTransaction);
            PremierSourceJournal sourceJournal = (PremierSourceJournal)transactionLine.SourceJournal;
            decimal transactionAmount = PremierSourceJournal.eX_CashPayment == sourceJournal ? amount : -amount;
            transactionAmount = isCloseTransaction ? -transactionAmount : transactionAmount;
            return transactionAmount;
        }

        /// <summary>
        /// Rows are looked up, changed in memory and collected into three lists, then written
        /// through the adapters passed in. Sets that fail CanMigrate, are financial charges, or are
        /// foreign and not yet fully migrated are skipped with no writes.
        /// </summary>
        public void MigrateEvent(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, ref BusinessEventTableAdapter businessEventTableAdaptor, 
                                ref BusinessEventLineTableAdapter businessEventLineTableAdaptor, ref SaleOrderTableAdapter saleOrderTableAdaptor)
        {
            // Before migrating, load all the cash transaction lines so we can analyse them.
            cashTransactionSet = cashTransactionSet.ToList();

            // The first row decides whether the whole set is eligible, and it also supplies the Cf
            // bits and RecordID that the line-zero logic uses.
            var cashRow = BaseEventTaxTransactionMigrationTask.GetFirstCashRowFromSet(cashTransactionSet);

            if (CanMigrate(cashRow) && !IsFinancialChargeTransaction(cashTransactionSet))
            {
                // For a foreign-currency set, migration waits until the helper confirms every
                // component is migrated. Returning here leaves all stored adapter fields as they
                // were.
                if (!cashRow.IsCurrencyTagRecordIdNull() && !_cashTransactionTaskHelper.AreAllComponentsMigrated(cashTransactionSet.ToListWithCheck()))
                {
                    return;
                }
                
                // The adapter references are copied into fields so the Update helpers at the end
                // can use them. Reassigning a field later does not change the caller's variables.
                _businessEventTableAdaptor = businessEventTableAdaptor;
                _businessEventLineTableAdaptor = businessEventLineTableAdaptor;
                _saleOrderTableAdaptor = saleOrderTableAdaptor;

                // Determine if the transaction is Pay/Refund.
                var isMigratePayRefund = IsMigratePayRefund(cashRow);
                // The second row is a fallback source of the invoice link when a pay/refund's
                // first line has none.
                var gstCashRow = BaseEventTaxTransactionMigrationTask.GetSecondCashRowFromSet(cashTransactionSet);

                // Changed rows are gathered here and written only after every line is processed,
                // in the order they were added.
                var businessEventUpdateStack = new List<BusinessEventAutoInsertDataSet.BusinessEventRow>();
                var saleOrderUpdateStack = new List<SaleOrderAutoInsertDataSet.SaleOrderRow>();
                var businessEventLineStack = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();

                // The event whose Applied or Allocated totals are rebuilt at the end. It stays
                // null if line zero finds no mapped event, and then no total is written.
                BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow = null;
                decimal totalAmount = 0;
                decimal totalForeignAmount = 0;

                // True on the settle path, where line zero has no invoice or its invoice is
                // unmapped. Like pay/refund, it makes later lines add to the totals, which are
                // then written to the Allocated columns rather than the Applied ones.
                bool addAllocatedEventRowAtTheEnd = false;
                int? cashEventId = null;
                bool isMigrateForeignCash = false;
                // Stays 1 unless line zero reads a rate from the allocated invoice, so dividing by
                // it leaves foreign amounts unchanged.
                var foreignExchangeRate = 1m;

                // The following loop is for pairing of the Cash Transaction with 
                // Invoices/Credits/Sale Orders.
                foreach (var transactionLine in cashTransactionSet)
                {
                    // These per-line ids and rows are reset on every pass, so one line's targets
                    // never carry over to the next.
                    int? customerEventId = null;
                    int? customerOrderId = null;
                    int? saleEventId = null;
                    BusinessEventAutoInsertDataSet.BusinessEventRow saleEventRow = null;
                    SaleOrderAutoInsertDataSet.SaleOrderRow orderEventRow = null;

                    // Both the domestic and foreign amounts use the same sign rules.
                    var amount = GetTransactionAmountWithSign(transactionLine, transactionLine.Amount);
                    var amountForeign = GetTransactionAmountWithSign(transactionLine, transactionLine.AmountForeign);

                    // We always want to process the 1st Cash Transaction line to keep track of all 
                    // the applied and allocated amounts. Then for each of the subsequent transaction lines,
                    // deduct those amounts from the Applied and Allocated amounts. By doing so, 
                    // we will get the remaining Applied and Allocated amounts at the end of the loop,
                    // which will be the applied and allocated amounts at the last transaction line.
                    if (transactionLine.LineNumber == 0)
                    {
                        // Determine invoice record id, if it exists.
                        int? invoiceRecordId = null;

                        if (!transactionLine.IsInvoiceRecordIdNull())
                        {
                            invoiceRecordId = transactionLine.InvoiceRecordId;
                        }

                        // A pay/refund without an invoice link on line zero borrows the second
                        // row's link. A non-pay/refund without one goes to the settle path
                        // instead.
                        if (isMigratePayRefund && !invoiceRecordId.HasValue)
                        {
                            if (!gstCashRow.IsInvoiceRecordIdNull())
                            {
                                invoiceRecordId = gstCashRow.InvoiceRecordId;
                            }
                        }
                        else if (!isMigratePayRefund && !invoiceRecordId.HasValue)
                        {
                            addAllocatedEventRowAtTheEnd = true;
                        }

                        // The currency tag on line zero sets foreign mode for the whole set, and
                        // foreign mode turns on every rate conversion and closing check below.
                        isMigrateForeignCash = !transactionLine.IsCurrencyTagRecordIdNull();

                        if (invoiceRecordId.HasValue)
                        {
                            // Pay/refund: this line's own cash event becomes the allocated row,
                            // typed as a cash allocation. Its existing AllocatedAmount values seed
                            // the totals, or zero is kept when they are null.
                            if (isMigratePayRefund)
                            {
                                if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(transactionLine.RecordID, out CashEventInfo payRefundCashEvent))
                                {
                                    cashEventId = payRefundCashEvent.BusinessEventId;
                                }

                                if (cashEventId.HasValue)
                                {
                                    allocatedEventRow = GetBusinessEventRowById(cashEventId.Value);

                                    if (allocatedEventRow != null)
                                    {
                                        allocatedEventRow = UpdateSaleAllocation(allocatedEventRow, true);
                                        totalAmount = !allocatedEventRow.IsAllocatedAmountNull() ? allocatedEventRow.AllocatedAmount : totalAmount;
                                        totalForeignAmount = !allocatedEventRow.IsAllocatedAmountForeignNull() ? 
                                                              allocatedEventRow.AllocatedAmountForeign : totalForeignAmount;
                                    }
                                }
                            }
                            else
                            {
                                // An unmapped invoice record leaves invoiceEventId null, which
                                // sends control to the credit branch below.
                                UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.TryGetValue(invoiceRecordId.Value, out int? invoiceEventId);
                                if (invoiceEventId.HasValue)
                                {
                                    allocatedEventRow = GetBusinessEventRowById(invoiceEventId.Value);
                                    if (allocatedEventRow != null)
                                    {
                                        // The invoice's existing AppliedAmount values seed the
                                        // totals, and each later line then subtracts its amount
                                        // from them.
                                        totalAmount = !allocatedEventRow.IsAppliedAmountNull() ? allocatedEventRow.AppliedAmount : totalAmount;
                                        totalForeignAmount = !allocatedEventRow.IsAppliedAmountForeignNull() ?
                                                              allocatedEventRow.AppliedAmountForeign : totalForeignAmount;

                                        // When the value read from the cash row's Cf bit field is
                                        // 6, the invoice's SaleOrigin is set to 1.
                                        var cashOrigin = DataConversionUtility.GetIntFromBitFields(cashRow.Cf, 4, 4);
                                        if (cashOrigin == 6)
                                        {
                                            allocatedEventRow.SaleOrigin = 1;
                                        }

                                        // In foreign mode, the invoice's rate is kept so that
                                        // later invoice and order lines convert their foreign
                                        // amounts at this rate.
                                        if (isMigrateForeignCash && !allocatedEventRow.IsCurrencyExchangeRateNull())
                                        {
                                            foreignExchangeRate = allocatedEventRow.CurrencyExchangeRate;
                                        }
                                    }

                                    // The cash event is linked to the invoice event and queued at
                                    // once. It is a separate row object from the allocated invoice
                                    // row, which is queued last.
                                    if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(cashRow.RecordID, out CashEventInfo allocationCashEvent))
                                    {
                                        cashEventId = allocationCashEvent.BusinessEventId;
                                    }

                                    if (cashEventId.HasValue)
                                    {
                                        var cashEventRow = GetBusinessEventRowById(cashEventId.Value);
                                        if (cashEventRow != null)
                                        {
                                            businessEventUpdateStack.Add(UpdateSaleAllocation(cashEventRow, invoiceEventId.Value));
                                        }
                                    }
                                }
                                else
                                {
                                    // The invoice record has no mapped event, so the cash event
                                    // itself becomes the allocated row, typed as an invoice
                                    // allocation. Setting addAllocatedEventRowAtTheEnd makes later
                                    // lines add to its Allocated totals.
                                    if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(cashRow.RecordID, out CashEventInfo creditCashEvent))
                                    {
                                        cashEventId = creditCashEvent.BusinessEventId;
                                    }

                                    if (cashEventId.HasValue)
                                    {
                                        allocatedEventRow = GetBusinessEventRowById(cashEventId.Value);
                                        if (allocatedEventRow != null)
                                        {
                                            allocatedEventRow = UpdateSaleAllocation(allocatedEventRow, false);
                                            totalAmount = !allocatedEventRow.IsAllocatedAmountNull() ? allocatedEventRow.AllocatedAmount : totalAmount;
                                            totalForeignAmount = !allocatedEventRow.IsAllocatedAmountForeignNull() ?
                                                                  allocatedEventRow.AllocatedAmountForeign : totalForeignAmount;
                                        }
                                    }

                                    addAllocatedEventRowAtTheEnd = true;
                                }
                            }
                        }
                        else if (addAllocatedEventRowAtTheEnd)
                        {
                            // Settle path: the first row's cash event becomes the allocated row,
                            // and its Allocated totals are seeded in the same way as above.
                            if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(cashRow.RecordID, out CashEventInfo settleCashEvent))
                            {
                                cashEventId = settleCashEvent.BusinessEventId;
                            }

                            if (cashEventId.HasValue)
                            {
                                allocatedEventRow = GetBusinessEventRowById(cashEventId.Value);
                                if (allocatedEventRow != null)
                                {
                                    allocatedEventRow = UpdateSaleAllocation(allocatedEventRow, false);
                                    totalAmount = !allocatedEventRow.IsAllocatedAmountNull() ? allocatedEventRow.AllocatedAmount : totalAmount;
                                    totalForeignAmount = !allocatedEventRow.IsAllocatedAmountForeignNull() ?
                                                          allocatedEventRow.AllocatedAmountForeign : totalForeignAmount;
                                }
                            }
                        }
                    }

                    // Every line after line zero adjusts the target it links to and then updates
                    // the running totals.
                    if (transactionLine.LineNumber != 0)
                    {
                        if(isMigratePayRefund)
                        {
                            // For each line of the Pay Refund transaction,
                            // we need to update the corresponding Credit to deduct the amount
                            // of the current transaction.
                            if (!transactionLine.IsInvoiceRecordIdNull())
                            {
                                // TryGetValue leaves saleEventId null for an unmapped record, and
                                // that null skips the credit update.
                                UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.TryGetValue(transactionLine.InvoiceRecordId, out saleEventId);
                                if (saleEventId.HasValue)
                                {
                                    saleEventRow = GetBusinessEventRowById(saleEventId.Value);
                                    if (saleEventRow != null)
                                    {
                                        // The credit's foreign applied amount is reduced by this
                                        // line. When the credit's stored value is null, the line's
                                        // amount is used as is.
                                        var saleEventAppliedAmountForeign = !saleEventRow.IsAppliedAmountForeignNull() ?
                                            saleEventRow.AppliedAmountForeign - amountForeign : amountForeign;
                                        // The amounts in the invoice currency.
                                        var saleEventAppliedAmount = amount;

                                        if (isMigrateForeignCash)
                                        {
                                            // In foreign mode, the domestic amount is recomputed
                                            // from the foreign amount at the credit's own rate,
                                            // rounded to 2 places away from zero. Example: 115 /
                                            // 1.15 gives 100.00, and a null rate counts as 1.
                                            saleEventAppliedAmount = decimal.Round(amountForeign / (saleEventRow.IsCurrencyExchangeRateNull() ? 1m : (decimal)saleEventRow.CurrencyExchangeRate), 2, MidpointRounding.AwayFromZero);                                            
                                        }

                                        var saleEventParentAppliedAmount = !saleEventRow.IsAppliedAmountNull() ?
                                                saleEventRow.AppliedAmount - saleEventAppliedAmount : saleEventAppliedAmount;

                                        // Closing rule: when the foreign applied amount reaches
                                        // the credit's cached foreign total but the domestic
                                        // amount does not, the domestic amount is set to the
                                        // cached total. Example: cached 100.00, computed 99.99 →
                                        // 100.00.
                                        if(isMigrateForeignCash && (decimal)saleEventRow.CachedAmountForeign == saleEventAppliedAmountForeign && (decimal)saleEventRow.CachedAmount != saleEventParentAppliedAmount)
                                        {
                                            // When the credit has been refunded in full.
                                            UpgradeLogging.AddDebug("[MC] Close Credit '{0}' when it is refunded in full", saleEventRow.Description);
                                            saleEventParentAppliedAmount = saleEventRow.CachedAmount;
                                        }
                                        saleEventRow.AppliedAmount = saleEventParentAppliedAmount;
                                        saleEventRow.AppliedAmountForeign = saleEventAppliedAmountForeign;                                        
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Since the transaction lines have been migrated as Pay/Refund event
                            // we need to retrieve them 
                            if (transactionLine.IsInvoiceRecordIdNull())
                            {
                                // An unlinked line on the allocation path takes its event id from
                                // the next cash record that the base helper returns. A null result
                                // or an unmapped record leaves saleEventId null.
                                var setID = this.GetValidNextSetIdCashRecordId(transactionLine);
                                if (setID != null && UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(setID.Value, out CashEventInfo nextCashEvent))
                                {
                                    saleEventId = nextCashEvent.BusinessEventId;
                                }                                
                            }
                            else
                            {
                                var saleAndPurchase = GetSaleAndPurchaseByCashId(transactionLine.InvoiceRecordId);                                
                                if (saleAndPurchase != null)
                                {
                                    var invoceStatus = (PremierSaleAndPurchaseStatusType)saleAndPurchase.Status;
                                    var invoiceType = (PremierSaleAndPurchaseType)saleAndPurchase.RecordType;
                                    // A service record with outstanding-invoice status is treated
                                    // as a sale order. The invoice record id is used directly as
                                    // the SaleOrder RecordID.
                                    if (PremierSaleAndPurchaseType.eX_Service == invoiceType && PremierSaleAndPurchaseStatusType.eX_OutstandingInvoice == invoceStatus)
                                    {
                                        customerOrderId = transactionLine.InvoiceRecordId;

                                        orderEventRow = GetSaleOrderRowById(customerOrderId.Value);
                                        if (orderEventRow != null)
                                        {
                                            var saleOrderAllocatedAmountForeign = !orderEventRow.IsAllocatedAmountForeignNull() ?
                                                orderEventRow.AllocatedAmountForeign + amountForeign : amountForeign;
                                            var orderAllocatedAmount = amount;
                                            
                                            if(isMigrateForeignCash)
                                            {
                                                // In foreign mode, two domestic amounts are derived
                                                // from the foreign amount. The running-total amount
                                                // uses the allocated invoice's rate, and the order's
                                                // own amount uses the order's rate. Example: foreign
                                                // 120 at rates 1.2 and 1.25 gives 100.00 and 96.00.
                                                amount = decimal.Round(amountForeign / foreignExchangeRate, 2, MidpointRounding.AwayFromZero);
                                                orderAllocatedAmount = decimal.Round(amountForeign / (orderEventRow.IsCurrencyExchangeRateNull() ? 1m : (decimal)orderEventRow.CurrencyExchangeRate), 2, MidpointRounding.AwayFromZero);
                                            }

                                            var saleOrderAllocatedAmount = !orderEventRow.IsAllocatedAmountNull() ? 
                                                orderEventRow.AllocatedAmount + orderAllocatedAmount : orderAllocatedAmount;

                                            // The same closing rule as for credits, applied to the
                                            // order's Allocated amounts.
                                            if (isMigrateForeignCash && (decimal)orderEventRow.CachedAmountForeign == saleOrderAllocatedAmountForeign && (decimal)orderEventRow.CachedAmount != saleOrderAllocatedAmount)
                                            {
                                                UpgradeLogging.AddDebug("[MC] Close Sale Order '{0}' when applying a credit", orderEventRow.Description);
                                                saleOrderAllocatedAmount = orderEventRow.CachedAmount;
                                            }

                                            orderEventRow.AllocatedAmount = saleOrderAllocatedAmount;
                                            orderEventRow.AllocatedAmountForeign = saleOrderAllocatedAmountForeign;
                                        }
                                    }
                                    else if (PremierSaleAndPurchaseType.eX_Service == invoiceType)
                                    {
                                        UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.TryGetValue(saleAndPurchase.RecordID, out customerEventId);
                                        if (customerEventId.HasValue)
                                        {
                                            saleEventRow = GetBusinessEventRowById(customerEventId.Value);
                                            if (saleEventRow != null)
                                            {
                                                var saleEventAppliedAmountForeign = !saleEventRow.IsAppliedAmountForeignNull() ?
                                                    saleEventRow.AppliedAmountForeign + amountForeign : amountForeign; 
                                                if (isMigrateForeignCash)
                                                {
                                                    // As with orders, the running-total amount is
                                                    // converted at the allocated invoice's rate, while
                                                    // the invoice's own amount below uses its own rate.
                                                    amount = decimal.Round(amountForeign / foreignExchangeRate, 2, MidpointRounding.AwayFromZero);
                                                }
                                                var saleEventAppliedAmount = isMigrateForeignCash ? 
                                                    decimal.Round(amountForeign / (saleEventRow.IsCurrencyExchangeRateNull() ? 1m : saleEventRow.CurrencyExchangeRate), 2, MidpointRounding.AwayFromZero) :
                                                    amount;

                                                var saleEventParentAppliedAmount = !saleEventRow.IsAppliedAmountNull() ? saleEventRow.AppliedAmount + saleEventAppliedAmount : 
                                                    saleEventAppliedAmount;

                                                // Closing rule: when the foreign total is reached,
                                                // the domestic amount is snapped to the invoice's
                                                // cached amount.
                                                if (isMigrateForeignCash && (decimal)saleEventRow.CachedAmountForeign == saleEventAppliedAmountForeign && (decimal)saleEventRow.CachedAmount != saleEventParentAppliedAmount)
                                                {
                                                    UpgradeLogging.AddDebug("[MC] Close Invoice '{0}' when applying a credit", saleEventRow.Description);
                                                    saleEventParentAppliedAmount = saleEventRow.CachedAmount;
                                                }
                                                saleEventRow.AppliedAmount = saleEventParentAppliedAmount;
                                                saleEventRow.AppliedAmountForeign = saleEventAppliedAmountForeign;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Only rows that were found and changed on this line are queued for
                        // update.
                        if (saleEventRow != null)
                        {
                            businessEventUpdateStack.Add(saleEventRow);
                        }
                        if(orderEventRow != null)
                        {
                            saleOrderUpdateStack.Add(orderEventRow);
                        }
                        // Alway keep a track of the total applied amount on the 1st line.
                        totalAmount = isMigratePayRefund || addAllocatedEventRowAtTheEnd ? totalAmount + amount : totalAmount - amount;
                        totalForeignAmount = isMigratePayRefund || addAllocatedEventRowAtTheEnd ? totalForeignAmount + amountForeign :
                                             totalForeignAmount - amountForeign;
                        // Event lines can be updated only when a cash event id was found on line
                        // zero. The cash line is matched to the event line with the same
                        // LineNumber.
                        if (cashEventId != null)
                        {
                            var businessLineEvent = GetBusinessEventLineRowByParentIdAndLineNumber(cashEventId.Value, transactionLine.LineNumber);
                            if (businessLineEvent != null)
                            {
                                businessLineEvent = UpdateSaleAllocationLine(businessLineEvent, transactionLine, isMigratePayRefund, customerEventId, customerOrderId, saleEventId);
                                businessEventLineStack.Add(businessLineEvent);
                            }
                        }
                    }
                }
                
                if(allocatedEventRow != null)
                {                 
                    // Closing rule for the allocated row: when the foreign total reaches its
                    // cached foreign amount, the domestic total is set to the cached amount, and a
                    // warning is logged rather than a debug message.
                    if(isMigrateForeignCash && (decimal)allocatedEventRow.CachedAmountForeign == totalForeignAmount &&
                       (decimal)allocatedEventRow.CachedAmount != totalAmount)
                    {
                        UpgradeLogging.AddWarning("[MC] Close Credit '{0}' when settle or refund", allocatedEventRow.Description);
                        totalAmount = allocatedEventRow.CachedAmount;
                    }
                    // Update the sale event row.
                    if (isMigratePayRefund || addAllocatedEventRowAtTheEnd)
                    {
                        allocatedEventRow.AllocatedAmount = totalAmount;
                        allocatedEventRow.AllocatedAmountForeign = totalForeignAmount;
                    }
                    else
                    {
                        allocatedEventRow.AppliedAmount = totalAmount;
                        allocatedEventRow.AppliedAmountForeign = totalForeignAmount;
                    }

                    // The allocated row is queued last, so it is written after any cash event or
                    // credit rows that were queued earlier.
                    businessEventUpdateStack.Add(allocatedEventRow);
                }

                // Writes go in a fixed order: events, then event lines, then sale orders.
                UpdateBusinessEventRows(businessEventUpdateStack);
                UpdateBusinessEventLineRows(businessEventLineStack);
                UpdateSaleOrderRows(saleOrderUpdateStack);


            }
        }

        protected void UpdateBusinessEventLineRows(IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLineRows)
        {
            // Each row is written with its own adapter Update call.
            businessEventLineRows.ForEach<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>(j => _businessEventLineTableAdaptor.Update(j));
        }

        protected void UpdateBusinessEventRows(IEnumerable<BusinessEventAutoInsertDataSet.BusinessEventRow> businessEventRows)
        {            
            // Each event row is written with its own Update call, in list order.
            businessEventRows.ForEach<BusinessEventAutoInsertDataSet.BusinessEventRow>(j => _businessEventTableAdaptor.Update(j));
        }

        protected void UpdateSaleOrderRows(IEnumerable<SaleOrderAutoInsertDataSet.SaleOrderRow> saleOrderRows)
        {
            // The SaleOrder identity is updated on the stored adapter's connection first. The
            // field then gets a new adapter bound to the base SqlDbConnection, and that new
            // adapter writes the rows.
            MigrateStepHelpers.UpdateIdentityForTable("SaleOrder", _saleOrderTableAdaptor.Connection);
            _saleOrderTableAdaptor = new SaleOrderTableAdapter { Connection = this.SqlDbConnection };
            saleOrderRows.ForEach<SaleOrderAutoInsertDataSet.SaleOrderRow>(j => _saleOrderTableAdaptor.Update(j));
        }
    }
}
