/*
 * Moves a legacy cash transaction set that refunds, pays or allocates purchase amounts into the
 * BusinessEvent, BusinessEventLine and PurchaseOrder tables. InitialiseTask must run first,
 * because it stores the SQL CE connection and the cash transaction helper that MigrateEvent's
 * lookups use. MigrateEvent checks the set's first row and then walks the rows. The line-0 row
 * picks the event whose totals are kept and seeds running applied or allocated amounts. Each other
 * line adjusts the bill, purchase order or cash event it refers to, and its own BusinessEventLine.
 * Changed rows are gathered in lists and saved only at the end: events first, then lines, then
 * purchase orders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using BusinessEventAutoInsertDataSetTableAdapters = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters;
using BusinessEventLineAutoInsertDataSetTableAdapters = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
using PurchaseOrderAutoInsertDataSetTableAdapters = VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderAutoInsertDataSetTableAdapters;
using JetBrains.Annotations;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using System.Data.SqlServerCe;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public class PurchaseAllocationMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        /// <summary>
        /// Table adapters handed to MigrateEvent and kept here so the Update...Rows methods can
        /// save through them; they stay unset until a MigrateEvent call gets past its early
        /// returns.
        /// </summary>
        BusinessEventAutoInsertDataSetTableAdapters.BusinessEventTableAdapter _businessEventTableAdaptor;
        BusinessEventLineAutoInsertDataSetTableAdapters.BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
        PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter _purchaseOrderTableAdaptor;
        /// <summary>
        /// Set by InitialiseTask; every lookup query in this class runs on this connection.
        /// </summary>
        private SqlCeConnection _sqlConnection;

        /// <summary>
        /// Built on the same connection; MigrateEvent uses it only for sets whose first row carries
        /// a currency tag.
        /// </summary>
        CashTransactionTaskHelper _cashTransactionTaskHelper;

        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);
            _sqlConnection = dbConnection;
            _cashTransactionTaskHelper = new CashTransactionTaskHelper(_sqlConnection);
        }

        /// <summary>
        /// Fills the given table with the result of a raw SELECT on the given connection, disposing
        /// the adapter and command afterwards; SqlCeDataAdapter.Fill opens a closed connection for
        /// the call and closes it again.
        /// </summary>
        private static void GetData2(DataTable ds, SqlCeConnection connectin, string query)
        {
            using (var adapter = new SqlCeDataAdapter())
            using (var command = new SqlCeCommand())
            {
                command.CommandText = query;
                command.Connection = connectin;
                adapter.SelectCommand = command;
                adapter.Fill(ds);
            }
        }

        /// <summary>
        /// True only for a set of exactly two rows where neither the first nor the second row, as
        /// picked by the base helpers, refers to an invoice; MigrateEvent skips such sets, and a
        /// set of one or three rows never counts.
        /// </summary>
        static bool IsFinancialChargeTransaction(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            int cashTransactionSetCount = cashTransactionSet.Count();
            if (2 != cashTransactionSetCount)
            {
                return false;
            }

            CashTransactionDataSet.CashTransactionRow firstRow = GetFirstCashRowFromSet(cashTransactionSet);
            CashTransactionDataSet.CashTransactionRow secondRow = GetSecondCashRowFromSet(cashTransactionSet);
            return (firstRow.IsInvoiceRecordIdNull() && secondRow.IsInvoiceRecordIdNull());
        }

        /// <summary>
        /// Reads SourceJournal as a PremierSourceJournal; the result chooses between MigrateEvent's
        /// receive-refund path and its bill or cash allocation path.
        /// </summary>
        static bool IsMigrateReceiveRefund(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            PremierSourceJournal sourceJournal = (PremierSourceJournal) transactionLine.SourceJournal;
            return PremierSourceJournal.ReceiveRefund == sourceJournal;
        }

        #region Protected Methods
        /// <summary>
        /// A row passes only if it is non-null, the base CanMigrateEntryWindow accepts its entry
        /// window, and that window is exactly 33, so a null first row stops MigrateEvent.
        /// </summary>
        protected bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            return transactionLine != null &&
                   CanMigrateEntryWindow(transactionLine.EntryWindow) &&
                   transactionLine.EntryWindow == 33;
        }

        /// <summary>
        /// Returns the first BusinessEvent with this RecordID, narrowed to one event type when
        /// rType is given, or null when nothing matches.
        /// </summary>
        [CanBeNull]
        protected BusinessEventAutoInsertDataSet.BusinessEventRow GetBusinessEventRowById(int recordId, HuxleyEventType? rType=null)
        {
            var businessEventDataRows = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();
            var query = rType.HasValue
                ? $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId} AND Type = {(int) rType.Value}"
                : $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId}";
            HuxleySQLAccess.GetData2(businessEventDataRows, _sqlConnection, query);
            return businessEventDataRows.FirstOrDefault();
        }

        /// <summary>
        /// Returns the line with this number under the given parent event, or null; MigrateEvent
        /// pairs each non-zero cash row with the cash event's line of the same number and skips the
        /// line when none is found.
        /// </summary>
        [CanBeNull]
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow GetBusinessEventLineRowByParentIdAndLineNumber(int eventId, int lineNumber)
        {
            var businessEventLineRows = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            GetData2(businessEventLineRows, _sqlConnection, $"SELECT * FROM BusinessEventLine " +
                                                            $"WHERE ParentBusinessEventId = {eventId} and LineNumber = {lineNumber}");
            return businessEventLineRows.FirstOrDefault();
        }

        /// <summary>
        /// Returns the PurchaseOrder with this RecordID or null; MigrateEvent passes the cash row's
        /// InvoiceRecordId, so that legacy invoice id is used directly as the purchase order key.
        /// </summary>
        [CanBeNull]
        protected PurchaseOrderAutoInsertDataSet.PurchaseOrderRow GetPurchaseOrderRowById(int recordId)
        {
            var businessEventDataRows = new PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable();
            GetData2(businessEventDataRows, _sqlConnection, $"SELECT * FROM PurchaseOrder WHERE RecordID = {recordId}");
            return businessEventDataRows.FirstOrDefault();
        }

        /// <summary>
        /// Changes only the Type of the given row, in place, and returns that same row; isCash
        /// picks CashAllocation, otherwise PurchaseAllocation.
        /// </summary>
        [CanBeNull]
        protected BusinessEventAutoInsertDataSet.BusinessEventRow UpdatePurchaseAllocation(
            BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow,
            bool isCash)
        {
            allocatedEventRow.Type = isCash ? (int) HuxleyEventType.CashAllocation
                : (int) HuxleyEventType.PurchaseAllocation;

            return allocatedEventRow;
        }

        /// <summary>
        /// Links a cash event to the bill event it pays by setting PurchaseEventId, then marks it
        /// as a purchase allocation through the other overload.
        /// </summary>
        [CanBeNull]
        protected BusinessEventAutoInsertDataSet.BusinessEventRow UpdatePurchaseAllocation(
            BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow, int purchaseEventId)
        {
            allocatedEventRow.PurchaseEventId = purchaseEventId;
            allocatedEventRow = UpdatePurchaseAllocation(allocatedEventRow, false);
            return allocatedEventRow;
        }

        /// <summary>
        /// Points a cash event line at what it settles. The checks run in order, so a later
        /// non-null id decides Type, and cashEventId overwrites PurchaseEventId; in MigrateEvent at
        /// most one of the three ids is set per line. isCash receives isMigrateReceiveRefund, so a
        /// refund line becomes CashEvent, while a non-refund line pointing at another cash event
        /// becomes PurchaseEvent.
        /// </summary>
        [CanBeNull]
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow UpdatePurchaseAllocationLine(
            BusinessEventLineAutoInsertDataSet.BusinessEventLineRow purchaseAllocationLine,
            CashTransactionDataSet.CashTransactionRow transactionLine,
            bool isCash,
            int? purchaseEventId,
            int? purchaseOrderId,
            int? cashEventId)
        {
            if (purchaseEventId != null)
            {
                purchaseAllocationLine.PurchaseEventId = purchaseEventId.Value;
                purchaseAllocationLine.Type = (int) HuxleyEventType.PurchaseEvent;
            }
            if (purchaseOrderId != null)
            {
                purchaseAllocationLine.PurchaseOrderId = purchaseOrderId.Value;
                purchaseAllocationLine.Type = (int) HuxleyEventType.PurchaseOrder;
            }
            if (cashEventId != null)
            {
                purchaseAllocationLine.PurchaseEventId = cashEventId.Value;
                purchaseAllocationLine.Type = isCash ? (int) HuxleyEventType.CashEvent : (int) HuxleyEventType.PurchaseEvent;
            }
            return purchaseAllocationLine;
        }

        /// <summary>
        /// Signs an amount from the journal and the write-off bit of Cf: a Refund keeps its sign,
        /// any other journal is negated, and the write-off bit flips the result again. For example
        /// 100 from a non-refund journal gives -100, or 100 with the bit set; a Refund gives 100,
        /// or -100 with the bit set.
        /// </summary>
        protected decimal GetTransactionAmountWithSign(CashTransactionDataSet.CashTransactionRow transactionLine, decimal amount)
        {
            bool isCreditCash = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, (int)CashTransactionMapping.CashTransactionFlag.CreditCashTransactionWriteOff);
            PremierSourceJournal sourceJournal = (PremierSourceJournal)transactionLine.SourceJournal;
            decimal newAmount = sourceJournal == PremierSourceJournal.Refund ? amount : -amount;
            newAmount = isCreditCash ? -newAmount : newAmount;
            return newAmount;
        }

        #endregion

        public void MigrateEvent(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet,
            ref BusinessEventAutoInsertDataSetTableAdapters.BusinessEventTableAdapter businessEventTableAdaptor,
            ref BusinessEventLineAutoInsertDataSetTableAdapters.BusinessEventLineTableAdapter businessEventLineTableAdaptor,
            ref PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter purchaseOrderTableAdaptor)
        {
            // Materialised once, because the set is counted, passed to the base helpers and
            // enumerated again below.
            cashTransactionSet = cashTransactionSet.ToList();

            // The first row decides whether the set migrates at all, whether it is a receive
            // refund and which cash event the fallback paths use.
            CashTransactionDataSet.CashTransactionRow cashEntryDataRows = GetFirstCashRowFromSet(cashTransactionSet);

            if (!CanMigrate(cashEntryDataRows))
            {
                return;
            }
            if (IsFinancialChargeTransaction(cashTransactionSet))
            {
                return;
            }
            // A currency-tagged set is left untouched until the helper reports all of its
            // components as migrated.
            if (!cashEntryDataRows.IsCurrencyTagRecordIdNull() &&
                !_cashTransactionTaskHelper.AreAllComponentsMigrated(cashTransactionSet.ToListWithCheck()))
            {
                return;
            }

            // Stored only after the early returns; the save methods at the end read these fields,
            // not the parameters.
            _businessEventTableAdaptor = businessEventTableAdaptor;
            _businessEventLineTableAdaptor = businessEventLineTableAdaptor;
            _purchaseOrderTableAdaptor = purchaseOrderTableAdaptor;
            var isMigrateReceiveRefund = IsMigrateReceiveRefund(cashEntryDataRows);
            // The second row supplies the invoice for a receive refund whose line-0 row has none.
            var cashPrepayPositiveRow = GetSecondCashRowFromSet(cashTransactionSet);

            // Changed rows are collected here and saved together after the loop; nothing is
            // written while the loop runs.
            var businessEventUpdatingRows = new List<BusinessEventAutoInsertDataSet.BusinessEventRow>();
            var businessEventLineUpdatingRows = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();
            var purchaseOrderUpdatingRows = new List<PurchaseOrderAutoInsertDataSet.PurchaseOrderRow>();

            BusinessEventAutoInsertDataSet.BusinessEventRow cashBusinessEventRow = null;
            //use to update.
            var newAppliedAmount = 0M;
            // Running totals for cashBusinessEventRow: seeded from that row's existing Allocated
            // or Applied amounts on the line-0 row, moved by each other line, and written back
            // after the loop.
            var newAppliedAmountForeign = 0M;
            // Set on the line-0 row to the cash event that owns the BusinessEventLines; each later
            // line looks up its own line under this id.
            int? cashBusinessEventId = null;
            // True when the set allocates cash instead of paying a matched bill; it makes the
            // totals add instead of subtract and sends them to the Allocated fields at the end.
            var isCashAllocation = false; 

            // Rate 1 leaves a foreign amount unchanged when divided; it is replaced by the matched
            // bill's rate for foreign-currency sets.
            var currencyExchangeRate = 1M;
            var addforeignCurrency = false;

            // The non-zero lines read state set while handling the line-0 row, so they only see it
            // when the line-0 row comes before them in the set.
            foreach (CashTransactionDataSet.CashTransactionRow transactionRow in cashTransactionSet)
            {
                int? purchaseEventId = null;
                int? cashEventId = null;
                int? purchaseOrderId = null;

                BusinessEventAutoInsertDataSet.BusinessEventRow newBussinessEventRow = null;
                PurchaseOrderAutoInsertDataSet.PurchaseOrderRow purchaseOrderRow = null;

                // Both amounts are signed the same way, from this row's own journal and write-off
                // bit.
                var amountWithSign = GetTransactionAmountWithSign(transactionRow, transactionRow.Amount);
                var foreignWithSign = GetTransactionAmountWithSign(transactionRow, transactionRow.AmountForeign);

                if (transactionRow.LineNumber == 0)
                {
                    int? matchInvoiceCashRecordId = null;
                    if (!transactionRow.IsInvoiceRecordIdNull())
                    {
                        matchInvoiceCashRecordId = transactionRow.InvoiceRecordId;
                    }

                    //refund receive can match the other cash row to get PurchaseEventId
                    if (isMigrateReceiveRefund && !matchInvoiceCashRecordId.HasValue)
                    {
                        if (!cashPrepayPositiveRow.IsInvoiceRecordIdNull())
                        {
                            matchInvoiceCashRecordId = cashPrepayPositiveRow.InvoiceRecordId;
                        }
                    }
                    else if ((!isMigrateReceiveRefund) && !matchInvoiceCashRecordId.HasValue)
                    {
                        isCashAllocation = true;
                    }

                    // Foreign handling for every later line follows whether the line-0 row carries
                    // a currency tag.
                    addforeignCurrency = !transactionRow.IsCurrencyTagRecordIdNull();

                    if (matchInvoiceCashRecordId.HasValue)
                    {
                        //prepayment or close the debit
                        if (isMigrateReceiveRefund)
                        {
                            // Refund path: the line-0 row's own cash event becomes a cash
                            // allocation, and its AllocatedAmount seeds the running totals.
                            if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(transactionRow.RecordID, out var cashEventInfo))
                            {
                                cashBusinessEventId = cashEventInfo.BusinessEventId;
                            }
                            if (cashBusinessEventId.HasValue)
                            {
                                var productInfo = UpgradeVersionLegacyToV1Helper.PremierProductCode;
                                cashBusinessEventRow = GetBusinessEventRowById(cashBusinessEventId.Value, null);
                                if (cashBusinessEventRow != null)
                                {
                                    cashBusinessEventRow = UpdatePurchaseAllocation(cashBusinessEventRow, true);
                                    cashBusinessEventRow.ReceiptPrinted = productInfo.IsBasic ||
                                                                          DataConversionUtility.GetBooleanFromBitFields(transactionRow.Cf,
                                                                              (int)CashTransactionMapping
                                                                                  .CashTransactionFlag
                                                                                  .CreditCashTransactionWriteOff); //Basic product

                                    newAppliedAmount = !cashBusinessEventRow.IsAllocatedAmountNull() ? cashBusinessEventRow.AllocatedAmount : newAppliedAmount;
                                    newAppliedAmountForeign = !cashBusinessEventRow.IsAllocatedAmountForeignNull()
                                        ? cashBusinessEventRow.AllocatedAmountForeign
                                        : newAppliedAmountForeign;
                                }
                            }
                        }
                        else
                        {
                            //match the bill
                            UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.TryGetValue(matchInvoiceCashRecordId.Value, out var bussinessId);
                            // Bill path: cashBusinessEventRow is now the paid bill's event, not
                            // the cash event, so the totals seed from and are later written to the
                            // bill's AppliedAmount.
                            if (bussinessId.HasValue)
                            {
                                cashBusinessEventRow = GetBusinessEventRowById(bussinessId.Value);
                                var firstDataRow = GetFirstCashRowFromSet(cashTransactionSet);
                                if (cashBusinessEventRow != null)
                                {
                                    newAppliedAmount = !cashBusinessEventRow.IsAppliedAmountNull()
                                        ? cashBusinessEventRow.AppliedAmount
                                        : newAppliedAmount;
                                    newAppliedAmountForeign = !cashBusinessEventRow.IsAppliedAmountForeignNull()
                                        ? cashBusinessEventRow.AppliedAmountForeign
                                        : newAppliedAmountForeign;

                                    // EntryOrigin is a 4-bit field inside Cf of the first row;
                                    // only a standard payment sets the bill's PurchaseOrigin to
                                    // PaiedBill.
                                    var origin = DataConversionUtility.GetIntFromBitFields(firstDataRow.Cf,
                                        (int)CashTransactionMapping.CashTransactionFlag.EntryOrigin, 4);
                                    if ((int)CashTransactionMapping.EntryOrigin.StandardPayment == origin)
                                    {
                                        cashBusinessEventRow.PurchaseOrigin = (int)CashMoveOrigin.PaiedBill;
                                    }

                                    // The bill's rate is kept for converting foreign amounts on
                                    // the later lines.
                                    if (addforeignCurrency && !cashBusinessEventRow.IsCurrencyExchangeRateNull())
                                    {
                                        currencyExchangeRate = cashBusinessEventRow.CurrencyExchangeRate;
                                    }
                                }

                                // The first row's cash event is linked to the bill and queued for
                                // saving; its id also keys the line lookups below.
                                if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(firstDataRow.RecordID,
                                    out var cashEventInfo))
                                {
                                    cashBusinessEventId = cashEventInfo.BusinessEventId;
                                }
                                if (cashBusinessEventId.HasValue)
                                {
                                    var cashEventRow =
                                        GetBusinessEventRowById(cashBusinessEventId.Value);
                                    if (cashEventRow != null)
                                    {
                                        businessEventUpdatingRows.Add(UpdatePurchaseAllocation(cashEventRow, bussinessId.Value));
                                    }
                                }
                            }
                            else
                            {
                                // The invoice has no mapped bill event, so the cash event is
                                // handled as a cash allocation instead.
                                if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(cashEntryDataRows.RecordID, out var cashEventInfo))
                                {
                                    cashBusinessEventId = cashEventInfo.BusinessEventId;
                                }
                                if (cashBusinessEventId.HasValue)
                                {
                                    cashBusinessEventRow =
                                        GetBusinessEventRowById(cashBusinessEventId.Value);
                                    if (cashBusinessEventRow != null)
                                    {
                                        cashBusinessEventRow = UpdatePurchaseAllocation(cashBusinessEventRow, false);
                                        newAppliedAmount = !cashBusinessEventRow.IsAllocatedAmountNull() ? cashBusinessEventRow.AllocatedAmount : newAppliedAmount;
                                        newAppliedAmountForeign = !cashBusinessEventRow.IsAllocatedAmountForeignNull()
                                            ? cashBusinessEventRow.AllocatedAmountForeign
                                            : newAppliedAmountForeign;
                                    }
                                }
                                isCashAllocation = true;
                            }
                        }
                    }
                    else if (isCashAllocation)
                    {
                        // Reached for a non-refund row with no invoice. A refund with no invoice
                        // on either of the first two rows matches neither branch, so no event and
                        // no line is updated for that set.
                        if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(cashEntryDataRows.RecordID, out var cashEventInfo))
                        {
                            cashBusinessEventId = cashEventInfo.BusinessEventId;
                        }
                        if (cashBusinessEventId.HasValue)
                        {
                            cashBusinessEventRow =
                                GetBusinessEventRowById(cashBusinessEventId.Value);
                            if (cashBusinessEventRow != null)
                            {
                                cashBusinessEventRow = UpdatePurchaseAllocation(cashBusinessEventRow, false);
                                newAppliedAmount = !cashBusinessEventRow.IsAllocatedAmountNull() ? cashBusinessEventRow.AllocatedAmount : newAppliedAmount;
                                newAppliedAmountForeign = !cashBusinessEventRow.IsAllocatedAmountForeignNull()
                                    ? cashBusinessEventRow.AllocatedAmountForeign
                                    : newAppliedAmountForeign;

                            }

                        }
                        isCashAllocation = true;
                    }
                }

                //update cashLine, current cashLine, we have get
                if (transactionRow.LineNumber != 0)
                {
                    //cashLine update
                    if (isMigrateReceiveRefund)
                    {
                        //prepayment
                        if (!transactionRow.IsInvoiceRecordIdNull())
                        {
                            // For a refund, the invoice on a non-zero line maps to an event id
                            // that is kept as cashEventId, so this line later points at it as a
                            // CashEvent.
                            UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.TryGetValue(transactionRow.InvoiceRecordId, out cashEventId);
                            if (cashEventId.HasValue)
                            {
                                newBussinessEventRow =
                                    GetBusinessEventRowById(cashEventId.Value);
                                if (newBussinessEventRow != null)
                                {
                                    // The refunded amounts come off that event's applied totals;
                                    // in foreign mode the home amount is the foreign amount
                                    // divided by the event's own rate, rounded to 2 places away
                                    // from zero.
                                    decimal newApplyAmountForeign = !newBussinessEventRow.IsAppliedAmountForeignNull()
                                        ? newBussinessEventRow.AppliedAmountForeign - foreignWithSign
                                        : foreignWithSign;
                                    decimal newApplyAmount = amountWithSign;
                                    if (addforeignCurrency)
                                    {
                                        newApplyAmount = Math.Round(foreignWithSign / (!newBussinessEventRow.IsCurrencyExchangeRateNull() ? newBussinessEventRow.CurrencyExchangeRate : 1), 2, MidpointRounding.AwayFromZero);
                                    }
                                    decimal setEventApplyAmount = !newBussinessEventRow.IsAppliedAmountNull()
                                        ? newBussinessEventRow.AppliedAmount - newApplyAmount
                                        : newApplyAmount;
                                    // The foreign side is fully applied but rounding leaves the
                                    // home side off, so the home amount takes the cached total:
                                    // with matching foreign totals, cached 100.00 and computed
                                    // 99.99 give 100.00.
                                    if (addforeignCurrency && newBussinessEventRow.CachedAmountForeign == newApplyAmountForeign && newBussinessEventRow.CachedAmount != setEventApplyAmount)
                                    {
                                        UpgradeLogging.AddDebug(
                                            "[MC] Close Debit '{0}' when it is refunded in full", newBussinessEventRow.Description);
                                        setEventApplyAmount = newBussinessEventRow.CachedAmount;
                                    }
                                    newBussinessEventRow.AppliedAmount = setEventApplyAmount;
                                    newBussinessEventRow.AppliedAmountForeign = newApplyAmountForeign;
                                }
                            }
                        }

                    }
                    else
                    {
                        if (transactionRow.IsInvoiceRecordIdNull())
                        {
                            // A non-refund line without an invoice points at another cash event,
                            // found through the base class's next-set record id.
                            var nextSetId = GetValidNextSetIdCashRecordId(transactionRow);
                            if (nextSetId != null && UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(nextSetId.Value, out var cashEventInfo))
                            {
                                cashEventId = cashEventInfo.BusinessEventId;
                            }
                        }
                        else
                        {
                            // An outstanding purchase invoice is settled on its PurchaseOrder row,
                            // any other purchase invoice on its mapped PurchaseEvent; other record
                            // types change only the running totals.
                            SaleAndPurchaseDataSet.SaleAndPurchaseRow purchase = GetSaleAndPurchaseByCashId(transactionRow.InvoiceRecordId);
                            if (purchase != null)
                            {
                                var outType = (PremierSaleAndPurchaseStatusType) purchase.Status;
                                var saleType = (PremierSaleAndPurchaseType) purchase.RecordType;
                                if (PremierSaleAndPurchaseType.PurchaseInvoice == saleType && PremierSaleAndPurchaseStatusType.Outstanding == outType)
                                {
                                    purchaseOrderId = transactionRow.InvoiceRecordId;
                                    purchaseOrderRow = GetPurchaseOrderRowById(purchaseOrderId.Value);
                                    if (purchaseOrderRow != null)
                                    {
                                        // Adds the foreign amount to the order's allocated total,
                                        // or starts from it when none is set.
                                        decimal newAllocatedAmountForeign = !purchaseOrderRow.IsAllocatedAmountForeignNull()
                                            ? purchaseOrderRow.AllocatedAmountForeign + foreignWithSign
                                            : foreignWithSign;
                                        var allocatedAmount = amountWithSign;
                                        if (addforeignCurrency)
                                        {
                                            // In foreign mode amountWithSign is recomputed at the
                                            // set's rate and later feeds the running totals, while
                                            // the order's own allocation uses the order's rate:
                                            // foreign -150 gives -100.00 at 1.5 and -125.00 at
                                            // 1.2.
                                            amountWithSign = Math.Round(foreignWithSign / currencyExchangeRate, 2, MidpointRounding.AwayFromZero);
                                            allocatedAmount = Math.Round(foreignWithSign / (
                                                                             !purchaseOrderRow.IsCurrencyExchangeRateNull() ? (decimal) purchaseOrderRow.CurrencyExchangeRate : 1), 2, MidpointRounding.AwayFromZero);
                                        }

                                        decimal newAllocatedAmount = !purchaseOrderRow.IsAllocatedAmountForeignNull()
                                            ? purchaseOrderRow.AllocatedAmount + allocatedAmount
                                            : allocatedAmount;
                                        // Same closing rule as for refunds: once the foreign total
                                        // is fully allocated, the home total snaps to
                                        // CachedAmount.
                                        if (addforeignCurrency && purchaseOrderRow.CachedAmountForeign == newAllocatedAmountForeign && purchaseOrderRow.CachedAmount != newAllocatedAmount)
                                        {
                                            UpgradeLogging.AddDebug(
                                                "[MC] Close Bill '{0}' when applying a debit", purchaseOrderRow.Description);
                                            newAllocatedAmount = purchaseOrderRow.CachedAmount;
                                        }
                                        purchaseOrderRow.AllocatedAmount = newAllocatedAmount;
                                        purchaseOrderRow.AllocatedAmountForeign = newAllocatedAmountForeign;
                                    }
                                }
                                else  if (PremierSaleAndPurchaseType.PurchaseInvoice == saleType)
                                {
                                    // The purchase record's mapped event, filtered to the
                                    // PurchaseEvent type, takes the applied amounts for a purchase
                                    // invoice that is not outstanding.
                                    UpgradeVersionLegacyToV1Helper.SalePurchaseEventIdMapper.TryGetValue(purchase.RecordID, out purchaseEventId);
                                    if (purchaseEventId.HasValue)
                                    {
                                        newBussinessEventRow =
                                            GetBusinessEventRowById(purchaseEventId.Value, HuxleyEventType.PurchaseEvent);
                                        if (newBussinessEventRow != null)
                                        {
                                            decimal newApplyAmountForeign = !newBussinessEventRow.IsAppliedAmountForeignNull()
                                                ? newBussinessEventRow.AppliedAmountForeign + foreignWithSign
                                                : foreignWithSign;
                                            var appliedAmount = amountWithSign;
                                            if (addforeignCurrency)
                                            {
                                                // As in the order branch, the running totals use the
                                                // set's rate, and the event's own applied amount
                                                // uses the event's rate.
                                                amountWithSign = Math.Round(foreignWithSign / currencyExchangeRate, 2, MidpointRounding.AwayFromZero);
                                                appliedAmount = Math.Round(foreignWithSign / (!newBussinessEventRow.IsCurrencyExchangeRateNull() ? newBussinessEventRow.CurrencyExchangeRate : 1), 2, MidpointRounding.AwayFromZero);
                                            }
                                            decimal newApplyAmount = !newBussinessEventRow.IsAppliedAmountNull()
                                                ? newBussinessEventRow.AppliedAmount + appliedAmount
                                                : appliedAmount;
                                            if (addforeignCurrency && newBussinessEventRow.CachedAmountForeign == newApplyAmountForeign && newBussinessEventRow.CachedAmount != newApplyAmount)
                                            {
                                                UpgradeLogging.AddDebug(
                                                    "[MC] Close Bill '{0}' when applying a debit", newBussinessEventRow.Description);
                                                newApplyAmount = newBussinessEventRow.CachedAmount;
                                            }
                                            newBussinessEventRow.AppliedAmount = newApplyAmount;
                                            newBussinessEventRow.AppliedAmountForeign = newApplyAmountForeign;
                                        }
                                    }
                                }                                


                            }

                        }
                    }

                    if (newBussinessEventRow != null)
                    {
                        businessEventUpdatingRows.Add(newBussinessEventRow);
                    }
                    if (purchaseOrderRow != null)
                    {
                        purchaseOrderUpdatingRows.Add(purchaseOrderRow);
                    }
                    // Refund and cash allocation totals add each signed amount, a bill payment
                    // subtracts it. With the write-off bit clear, a non-refund line of 50 has
                    // amountWithSign -50, so a bill's applied total rises by 50 and a cash
                    // allocation's total falls by 50.
                    newAppliedAmount = (isMigrateReceiveRefund || isCashAllocation)
                        ? newAppliedAmount + amountWithSign
                        : newAppliedAmount - amountWithSign;
                    newAppliedAmountForeign = (isMigrateReceiveRefund || isCashAllocation)
                            ? newAppliedAmountForeign + foreignWithSign
                            : newAppliedAmountForeign - foreignWithSign;

                    // Without a cash event id from the line-0 row, no BusinessEventLine is
                    // updated.
                    if (cashBusinessEventId.HasValue)
                    {
                        BusinessEventLineAutoInsertDataSet.BusinessEventLineRow transactionBusinessEvent =
                            GetBusinessEventLineRowByParentIdAndLineNumber(cashBusinessEventId.Value, transactionRow.LineNumber);
                        if (transactionBusinessEvent != null)
                        {
                            transactionBusinessEvent =
                                UpdatePurchaseAllocationLine(transactionBusinessEvent, transactionRow, isMigrateReceiveRefund, purchaseEventId,
                                    purchaseOrderId, cashEventId);
                            businessEventLineUpdatingRows.Add(transactionBusinessEvent);
                        }
                    }
                }
            }

            // The closing rule runs once more here, logged as a warning. The totals go to
            // Allocated for refunds and cash allocations and to Applied for a paid bill.
            if (cashBusinessEventRow != null)
            {
                if (addforeignCurrency && cashBusinessEventRow.CachedAmountForeign == newAppliedAmountForeign && cashBusinessEventRow.CachedAmount != newAppliedAmount)
                {
                    UpgradeLogging.AddWarning(
                        "[MC] Close Debit '{0}' when settle or refund",  cashBusinessEventRow.Description);
                    newAppliedAmount = cashBusinessEventRow.CachedAmount;
                }

                if (isMigrateReceiveRefund || isCashAllocation)
                {
                    cashBusinessEventRow.AllocatedAmount = newAppliedAmount;
                    cashBusinessEventRow.AllocatedAmountForeign = newAppliedAmountForeign;
                }
                else
                {
                    cashBusinessEventRow.AppliedAmount = newAppliedAmount;
                    cashBusinessEventRow.AppliedAmountForeign = newAppliedAmountForeign;
                }

                businessEventUpdatingRows.Add(cashBusinessEventRow);
            }

            // Saving happens in this order: events, then lines, then purchase orders.
            UpdateBusinessEventRows(businessEventUpdatingRows);
            UpdateBusinessEventLineRows(businessEventLineUpdatingRows);
            UpdatePurchaseOrderRows(purchaseOrderUpdatingRows);
        }

        /// <summary>
        /// Saves each line row through the adapter stored by MigrateEvent, one Update call per row.
        /// </summary>
        protected void UpdateBusinessEventLineRows(IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLineRows)
        {
            businessEventLineRows.ForEach(j => _businessEventLineTableAdaptor.Update(j));
        }

        /// <summary>
        /// Saves each event row through the adapter stored by MigrateEvent, one Update call per
        /// row.
        /// </summary>
        protected void UpdateBusinessEventRows(IEnumerable<BusinessEventAutoInsertDataSet.BusinessEventRow> businessEventRows)
        {
            businessEventRows.ForEach(j => _businessEventTableAdaptor.Update(j));
        }

        /// <summary>
        /// Calls UpdateIdentityForTable for PurchaseOrder on the current adapter's connection, then
        /// replaces the field with a new adapter on the base class's SqlDbConnection before saving.
        /// This runs even for an empty list and does not replace the caller's adapter.
        /// </summary>
        protected void UpdatePurchaseOrderRows(IEnumerable<PurchaseOrderAutoInsertDataSet.PurchaseOrderRow> purchaseOrderRows)
        {
            MigrateStepHelpers.UpdateIdentityForTable("PurchaseOrder", _purchaseOrderTableAdaptor.Connection);
            _purchaseOrderTableAdaptor = new PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter
            {
                Connection = SqlDbConnection
            };
            purchaseOrderRows.ForEach(j => _purchaseOrderTableAdaptor.Update(j));
        }

    }
}
