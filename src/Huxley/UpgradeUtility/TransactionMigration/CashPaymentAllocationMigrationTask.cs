using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public class CashPaymentAllocationMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        /// <summary>
        /// Business event table field initialisation
        /// </summary>
        private DataSets.BusinessEventAutoInsertDataSetTableAdapters.BusinessEventTableAdapter _businessEventTableAdaptor;
        private DataSets.BusinessEventLineAutoInsertDataSetTableAdapters.BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
        /// <summary>
        /// Deposit purchases for the events created in this migrator.
        /// </summary>
        private readonly PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable _purchaseOrderTable = new PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable();
        /// <summary>
        /// Purchases cash payment allocation events
        /// </summary>
        private DataSets.PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter _purchaseOrderTableAdaptor;
        /// <summary>
        /// Sql Database connection initialisation
        /// </summary>
        private SqlCeConnection _sqlConnection;

        /// <summary>
        /// This field will hold the transaction row.
        /// </summary>
        private CashTransactionTaskHelper _cashTransactionTaskHelper;

        /// <summary>
        /// Set the connection for the task
        /// </summary>
        /// <param name="dbConnection"></param>
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);
            _sqlConnection = dbConnection;
            _cashTransactionTaskHelper = new CashTransactionTaskHelper(_sqlConnection);
        }

        /// <summary>
        /// Checks if a cash transaction can be migrated
        /// </summary>
        /// <param name="transactionLine"></param>
        /// <returns></returns>
        protected bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // Only entry window 31 is migrated, and only if the shared entry window check also
            // accepts it; a null row is rejected.
            return transactionLine != null
                   && BaseEventTaxTransactionMigrationTask.CanMigrateEntryWindow(transactionLine.EntryWindow)
                   && transactionLine.EntryWindow == 31;
        }

        /// <summary>
        /// Check whether a line can be migrated. When migrated, the event may or may not exists in a business event or
        /// purchase order table.
        /// </summary>
        /// <param name="invId">Record ID</param>
        /// <returns>True when it can be migrated, false when it's not.</returns>
        protected bool CanMigrateLine(int invId)
        {
            // Only payment type events count here, not any business event with the id.
            bool result = GetBusinessEventRowById(invId, HuxleyEventType.PAYMENT) != null;
            result = result || GetPurchaseOrderRowById(invId) != null;
            return result;
        }

        /// <summary>
        /// This method checks if the cash transaction set is a financial charge transaction.
        /// </summary>
        /// <param name="cashTransactionSet">Set of CashTransactionRow</param>
        /// <returns>True if all conditions satisfy, False otherwise.</returns>
        private static bool IsFinancialChargeTransaction(
            IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            // There shouldn't be more than 2 lines, so bail out if there is.
            int count = cashTransactionSet.Count();
            // Exactly two lines are required; any other count is not a financial charge.
            if (count != 2)
            {
                return false;
            }

            CashTransactionDataSet.CashTransactionRow firstCashTransaction =
                BaseEventTaxTransactionMigrationTask.GetFirstCashRowFromSet(cashTransactionSet);

            CashTransactionDataSet.CashTransactionRow secondCashTransaction =
                BaseEventTaxTransactionMigrationTask.GetSecondCashRowFromSet(cashTransactionSet);

            int financialChargeSourceJournal = firstCashTransaction.SourceJournal;

            // Both lines must come from the same source journal, which must be one of the two
            // financial charge journals, and neither may carry an invoice record id.
            if ((int) financialChargeSourceJournal != secondCashTransaction.SourceJournal)
            {
                return false;
            }

            return firstCashTransaction.IsInvoiceRecordIdNull() && secondCashTransaction.IsInvoiceRecordIdNull()
                   && (PremierSourceJournal.FINANCIAL_CHARGES == (PremierSourceJournal) financialChargeSourceJournal
                       || PremierSourceJournal.FINANCIAL_CHARGES_2 == (PremierSourceJournal) financialChargeSourceJournal);
        }

        /// <summary>
        /// This method checks if the cash transaction set is for deposit allocation (Not creation).
        /// </summary>
        /// <param name="cashTransactionSet">Set of CashTransactionRow</param>
        /// <returns>True if all conditions satisfy, False otherwise.</returns>
        protected bool IsTransferFromDeposit(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            // There shouldn't be more than 2 lines, so bail out if there is.
            int count = cashTransactionSet.Count();
            // A deposit transfer needs exactly two lines: the first from the deposit journal and
            // both linked to an invoice record.
            if (count != 2)
            {
                return false;
            }

            CashTransactionDataSet.CashTransactionRow firstCashTransaction =
                BaseEventTaxTransactionMigrationTask.GetFirstCashRowFromSet(cashTransactionSet);

            CashTransactionDataSet.CashTransactionRow secondCashTransaction =
                BaseEventTaxTransactionMigrationTask.GetSecondCashRowFromSet(cashTransactionSet);

            return (int) PremierSourceJournal.DEPOSIT == firstCashTransaction.SourceJournal
                   && !firstCashTransaction.IsInvoiceRecordIdNull()
                   && !secondCashTransaction.IsInvoiceRecordIdNull();
        }

        /// <summary>
        /// Get a business event row for the input id and optionally type.
        /// </summary>
        /// <param name="recordId"></param>
        /// <param name="rType"></param>
        /// <returns></returns>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow GetBusinessEventRowById(int recordId, HuxleyEventType? rType = null)
        {
            BusinessEventAutoInsertDataSet.BusinessEventDataTable businessEventTable =
                new BusinessEventAutoInsertDataSet.BusinessEventDataTable();

            // With no type given, any business event with the record id matches; the first row
            // returned is used.
            string commandText = rType.HasValue
                ? $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId} AND Type = {(int)rType}"
                : $"SELECT * FROM BusinessEvent WHERE RecordID = {recordId}";
            HuxleySQLAccess.GetData2(businessEventTable, _sqlConnection, commandText);
            return businessEventTable.FirstOrDefault();
        }

        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow GetBusinessEventLineRowByParentIdAndLineNumber(int eventId, int lineNumber)
        {
            BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable businessEventLineTable =
                new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();

            string commandText = $"SELECT * FROM BusinessEventLine WHERE ParentBusinessEventId = {eventId} and LineNumber = {lineNumber}";
            HuxleySQLAccess.GetData2(businessEventLineTable, _sqlConnection, commandText);
            return businessEventLineTable.FirstOrDefault();
        }

        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow GetBusinessEventLineRowByParentIdAndPurchaseId(int eventId, int purchaseEventId)
        {
            BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable businessEventLineTable =
                new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();

            string commandText = $"SELECT * FROM BusinessEventLine WHERE ParentBusinessEventId = {eventId} and PurchaseEventId = {purchaseEventId}";
            HuxleySQLAccess.GetData2(businessEventLineTable, _sqlConnection, commandText);
            return businessEventLineTable.FirstOrDefault();
        }

        /// <summary>
        /// Get a purchase order row for the input id.
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        protected PurchaseOrderAutoInsertDataSet.PurchaseOrderRow GetPurchaseOrderRowById(int recordId)
        {
            PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable businessEventTable = new PurchaseOrderAutoInsertDataSet.PurchaseOrderDataTable();
            string commandText = $"SELECT * FROM PurchaseOrder WHERE RecordID = {recordId}";
            HuxleySQLAccess.GetData2(businessEventTable, _sqlConnection, commandText);
            return businessEventTable.FirstOrDefault();
        }

        /// <summary>
        /// Update the business event row to become a cash payment allocation.
        /// </summary>
        /// <param name="allocatedEventRow"></param>
        /// <returns></returns>
        protected BusinessEventAutoInsertDataSet.BusinessEventRow UpdateCashPaymentAllocation(BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow)
        {
            allocatedEventRow.Type = (int) HuxleyEventType.CASH_PAYMENT_ALLOCATION;

            return allocatedEventRow;
        }

        /// <summary>
        /// Update the business event line row to become a cash payment allocation line
        /// </summary>
        /// <param name="cashPaymentAllocLineRow"></param>
        /// <param name="purchaseOrderId"></param>
        /// <param name="purchaseEventId"></param>
        /// <param name="updateMode"></param>
        /// <returns></returns>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow UpdateCashPaymentAllocationLine(
            BusinessEventLineAutoInsertDataSet.BusinessEventLineRow cashPaymentAllocLineRow, int? purchaseOrderId, int? purchaseEventId, int updateMode)
        {
            // Either use the purchase order id value or the purchase event id to update the relationship
            // in the line mapping and the event type rather. The update mode depends on whether there is a
            // value available to use in the record in which to relate to the cash_payment_allocation_line
            switch (updateMode)
            {
                case 0:
                    // use the purchase event relationship
                    if (purchaseEventId.HasValue)
                    {
                        cashPaymentAllocLineRow.PurchaseEventId = purchaseEventId.Value;
                    }

                    cashPaymentAllocLineRow.Type = (int) HuxleyEventType.CASH_PAYMENT_ALLOCATION_FOR_PURCHASE;
                    break;
                case 1:
                    // use the purchase event relationship
                    if (purchaseEventId.HasValue)
                    {
                        cashPaymentAllocLineRow.PurchaseEventId = purchaseEventId.Value;
                    }

                    cashPaymentAllocLineRow.Type = (int) HuxleyEventType.CASH_PAYMENT_ALLOCATION_FOR_PURCHASE;
                    break;
                case 2:
                    // use the purchase order relationship
                    if (purchaseOrderId.HasValue)
                    {
                        cashPaymentAllocLineRow.PurchaseOrderId = purchaseOrderId.Value;
                    }

                    cashPaymentAllocLineRow.Type = (int) HuxleyEventType.CASH_PAYMENT_ALLOCATION_FOR_PURCHASE_ORDER;
                    break;
            }

            return cashPaymentAllocLineRow;
        }

        /// <summary>
        /// Re-links deposit payment lines from a purchase event to a newly created purchase order
        /// and appends them to eventLineRows; the rows are only written by the caller. dateOccurred
        /// and appliedAmount are not used.
        /// </summary>
        protected void UpdatedDepositeEventLines(int purchaseEventId, int purchaseOrderId, DateTime dateOccurred,
                                                decimal appliedAmount, ref List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> eventLineRows)
        {
            List<OrderDepositInfo> paymentInfoList;
            // No entry in the deposit map means there is nothing to re-link, so no rows are read
            // or added.
            if (!UpgradeVersionLegacyToV1Helper.OrderDepositList.TryGetValue(purchaseEventId, out paymentInfoList))
            {
                return;
            }

            string commandText = $"SELECT * FROM BusinessEventLine WHERE PurchaseEventId = {purchaseEventId}";
            BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable purchaseEventLineRecord = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            HuxleySQLAccess.GetData2(purchaseEventLineRecord, _sqlConnection, commandText);
            foreach (BusinessEventLineAutoInsertDataSet.BusinessEventLineRow line in purchaseEventLineRecord)
            {
                // Only lines recorded in the order deposit map for this purchase event (same
                // payment event and line number) are moved; other lines that point at the same
                // purchase event are left alone.
                if(paymentInfoList.Any(x => x.PaymentEventId == line.ParentBusinessEventId && x.LineNumber == line.LineNumber))
                {
                    // The purchase event link is cleared so each line refers only to the new
                    // purchase order, matching the CASH_PAYMENT_ALLOCATION_FOR_PURCHASE_ORDER type
                    // set below.
                    line.SetPurchaseEventIdNull();
                    line.PurchaseOrderId = purchaseOrderId;
                    line.Type = (int)HuxleyEventType.CASH_PAYMENT_ALLOCATION_FOR_PURCHASE_ORDER;
                    eventLineRows.Add(line);
                }
            }
        }

        /// <summary>
        /// Given a transaction line, return the amount with the sign based on the debit/credit type.
        /// </summary>
        /// <param name="transactionLine"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        protected decimal GetTransactionAmountWithSign(CashTransactionDataSet.CashTransactionRow transactionLine, decimal amount)
        {
            // Credit lines are negative in cash payment allocations
            return DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, 8)
                       ? -amount
                       : amount;
        }

        /// <summary>
        /// Given the transaction rows for the cash payment allocation, create and process the
        /// required business events.
        /// </summary>
        /// <param name="cashTransactionSet"></param>
        /// <param name="businessEventTableAdaptor"></param>
        /// <param name="businessEventLineTableAdaptor"></param>
        /// <param name="purchaseOrderTableAdaptor"></param>
        public void MigrateEvent(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet,
                                 ref DataSets.BusinessEventAutoInsertDataSetTableAdapters.BusinessEventTableAdapter businessEventTableAdaptor,
                                 ref DataSets.BusinessEventLineAutoInsertDataSetTableAdapters.BusinessEventLineTableAdapter businessEventLineTableAdaptor,
                                 ref DataSets.PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter purchaseOrderTableAdaptor)
        {
            // Materialised once so the set can be enumerated several times (count checks, first
            // and second row, the main loop) without re-running the source query.
            cashTransactionSet = cashTransactionSet.ToListWithCheck();
            CashTransactionDataSet.CashTransactionRow primaryTransactionRow
                = BaseEventTaxTransactionMigrationTask.GetFirstCashRowFromSet(cashTransactionSet);

            // Sets that fail the entry window check, financial charge pairs, and foreign currency
            // sets the helper rejects are skipped before the adaptors are cached, so nothing is
            // written for them.
            if (!CanMigrate(primaryTransactionRow) 
                || IsFinancialChargeTransaction(cashTransactionSet)
                || (!primaryTransactionRow.IsCurrencyTagRecordIdNull()
                   && !_cashTransactionTaskHelper.AreAllComponentsMigrated(cashTransactionSet.ToListWithCheck())))
            {
                return;
            }

            // cache table adaptors
            _businessEventTableAdaptor = businessEventTableAdaptor;
            _businessEventLineTableAdaptor = businessEventLineTableAdaptor;
            _purchaseOrderTableAdaptor = purchaseOrderTableAdaptor;

            List<BusinessEventAutoInsertDataSet.BusinessEventRow> businessEventRows = new List<BusinessEventAutoInsertDataSet.BusinessEventRow>();
            List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLineRows = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();
            List<PurchaseOrderAutoInsertDataSet.PurchaseOrderRow> purchaseOrderRows = new List<PurchaseOrderAutoInsertDataSet.PurchaseOrderRow>();

            BusinessEventAutoInsertDataSet.BusinessEventRow businessEventRow = null;
            decimal totalAmount = 0;
            decimal foreignTotalAmount = 0;

            int? allocatedBusinessEventId = null;

            // Evaluated once for the whole set, so every line in the loop takes the same branch
            // for payment events.
            bool isTransferFromDeposit = IsTransferFromDeposit(cashTransactionSet);
            bool isCashPaymentDeposit = false;
            bool isForeignCurrency = false;

            foreach (CashTransactionDataSet.CashTransactionRow transactionLine in cashTransactionSet)
            {
                int? invId = null;
                int? connectedRecordId = null;
                int? connectedBizEventId = null;
                int paymentAllocationUpdateMode = 0;

                BusinessEventAutoInsertDataSet.BusinessEventRow allocatedEventRow = null;
                PurchaseOrderAutoInsertDataSet.PurchaseOrderRow allocatedPurchaseOrderRow = null;

                decimal processedAmount = GetTransactionAmountWithSign(transactionLine, transactionLine.Amount);
                decimal processedAmountForeign = GetTransactionAmountWithSign(transactionLine, transactionLine.AmountForeign);

                // It's the cash allocation line record
                if (0 == transactionLine.LineNumber)
                {
                    // get the cached business event id & amount from the line
                    if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(transactionLine.RecordID, out var info))
                    {
                        connectedBizEventId = info.BusinessEventId;
                    }

                    if (connectedBizEventId != null)
                    {
                        allocatedBusinessEventId = connectedBizEventId;
                        businessEventRow = GetBusinessEventRowById(connectedBizEventId.Value);

                        // get the business event to process
                        if (businessEventRow != null)
                        {
                            // Convert to cash payment allocation
                            businessEventRow = UpdateCashPaymentAllocation(businessEventRow);
                            // The running totals start from the event's existing allocated amounts
                            // when present; numbered lines are then added on top.
                            totalAmount = businessEventRow.IsAllocatedAmountNull() ? totalAmount : businessEventRow.AllocatedAmount;
                            foreignTotalAmount = businessEventRow.IsAllocatedAmountForeignNull() ? foreignTotalAmount : businessEventRow.AllocatedAmountForeign;

                            // Foreign handling for the rest of the set depends on the header event
                            // having a currency; if line 0 is missing or its event is not found,
                            // all lines are treated as local.
                            isForeignCurrency = !businessEventRow.IsForeignCurrencyIdNull();
                        }
                    }
                }

                // Process line rows only now
                if (0 != transactionLine.LineNumber)
                {
                    // A record id only counts when it already exists as a payment event or a
                    // purchase order; otherwise the line keeps no link.
                    if (!transactionLine.IsInvoiceRecordIdNull() && CanMigrateLine(transactionLine.InvoiceRecordId))
                    {
                        connectedRecordId = transactionLine.InvoiceRecordId;
                    }

                    // attempt to resolve the linked record id
                    if (connectedRecordId != null)
                    {
                        // try to find the record with the record id
                        SaleAndPurchaseDataSet.SaleAndPurchaseRow result =
                            GetSaleAndPurchaseByCashId(connectedRecordId.Value);

                        // if it's a purchase bill
                        if (result != null && (int)PremierRecordType.PURCHASE_ORDER == result.RecordType && result.Status == (int) PremierPurchaseOrStatus.PURCHASE_OR_STATUS_CLOSED)
                        {
                            paymentAllocationUpdateMode = 2;

                            invId = result.RecordID;
                            allocatedPurchaseOrderRow = GetPurchaseOrderRowById(invId.Value);
                            if (allocatedPurchaseOrderRow != null)
                            {
                                decimal caculatedAmountForeign = allocatedPurchaseOrderRow.IsAllocatedAmountForeignNull()
                                    ? processedAmountForeign
                                    : allocatedPurchaseOrderRow.AllocatedAmountForeign + processedAmountForeign;

                                decimal caculatedAmount = processedAmount;
                                if (isForeignCurrency)
                                {
                                    // In foreign currency the local amount is recomputed from the
                                    // foreign amount and the order's exchange rate instead of
                                    // taken from the line, rounded to 2 places away from zero.
                                    // Example: 100.00 foreign at rate 0.8 gives 125.00 local; a
                                    // null rate is treated as 1, so the foreign amount is used as
                                    // is.
                                    caculatedAmount = decimal.Round(
                                        processedAmountForeign / (allocatedPurchaseOrderRow.IsCurrencyExchangeRateNull()
                                        ? 1 : (decimal)allocatedPurchaseOrderRow.CurrencyExchangeRate), 2, MidpointRounding.AwayFromZero);
                                }

                                decimal calculatedApplyAmount = allocatedPurchaseOrderRow.IsAllocatedAmountNull()
                                    ? caculatedAmount
                                    : allocatedPurchaseOrderRow.AllocatedAmount + caculatedAmount;

                                // When the foreign total now equals the bill's cached foreign
                                // amount but the rounded local total does not match the cached
                                // local amount, the local allocated amount is forced to the cached
                                // amount. Example: cached 125.00 local, two halves of 50.00
                                // foreign at rate 0.8 rounded to 62.50 each sum to 125.00, but
                                // other rates can leave 124.99; the override makes the bill count
                                // as fully paid.
                                if (isForeignCurrency && (allocatedPurchaseOrderRow.CachedAmountForeign == caculatedAmountForeign) 
                                    && (allocatedPurchaseOrderRow.CachedAmount != calculatedApplyAmount))
                                {
                                    // The allocated of foreign amount is full applied but allocated amount of local currency is not in full.
                                    // Set the allocated amount to the same of cached amount to trigger the close bill logic
                                    UpgradeLogging.AddDebug("[MC] Close Bill '{0}' when allocating a payment", allocatedPurchaseOrderRow.Description);
                                    calculatedApplyAmount = allocatedPurchaseOrderRow.CachedAmount;
                                }

                                allocatedPurchaseOrderRow.AllocatedAmount = calculatedApplyAmount;
                                allocatedPurchaseOrderRow.AllocatedAmountForeign = caculatedAmountForeign;
                            }
                            else
                            {
                                // No purchase order row means no purchase order id is written onto
                                // the allocation line.
                                invId = null;
                            }

                        }

                        // if it's a payment
                        else if (result != null && (int)PremierRecordType.PURCHASE_ORDER == result.RecordType)
                        {
                            paymentAllocationUpdateMode = 0;

                            connectedBizEventId = result.RecordID;
                            allocatedEventRow = GetBusinessEventRowById(connectedBizEventId.Value, HuxleyEventType.PAYMENT);
                            if (allocatedEventRow != null)
                            {
                                // Applied amounts are only accumulated for ordinary allocations; a
                                // transfer from a deposit instead creates a purchase order
                                // carrying the amounts, so the payment event's applied amounts are
                                // left unchanged.
                                if (!isTransferFromDeposit)
                                {
                                    decimal processedAmountForeignResult = allocatedEventRow.IsAppliedAmountForeignNull()
                                    ? processedAmountForeign
                                    : allocatedEventRow.AppliedAmountForeign + processedAmountForeign;

                                    decimal processedAmountResult = processedAmount;
                                    if (isForeignCurrency)
                                    {
                                        // Same conversion as the purchase order branch, using the
                                        // payment event's exchange rate; a null rate is treated as
                                        // 1.
                                        processedAmountResult = decimal.Round(
                                            processedAmountForeign / (allocatedEventRow.IsCurrencyExchangeRateNull()
                                            ? 1 : allocatedEventRow.CurrencyExchangeRate), 2, MidpointRounding.AwayFromZero);
                                    }

                                    decimal processedAmountCloseResult = allocatedEventRow.IsAppliedAmountNull()
                                        ? processedAmountResult
                                        : allocatedEventRow.AppliedAmount + processedAmountResult;

                                    // Same close rule as for purchase orders: a fully applied
                                    // foreign amount forces the local applied amount to the cached
                                    // amount so the bill closes.
                                    if (isForeignCurrency && (allocatedEventRow.CachedAmountForeign == processedAmountForeignResult) 
                                        && (allocatedEventRow.CachedAmount != processedAmountCloseResult))
                                    {
                                        // The allocated of foreign amount is full applied but allocated amount of local currency is not in full.
                                        // Set the allocated amount to the same of cached amount to trigger the close bill logic
                                        UpgradeLogging.AddDebug("[MC] Close Bill '{0}' when allocating a payment", allocatedEventRow.Description);
                                        processedAmountCloseResult = allocatedEventRow.CachedAmount;
                                    }

                                    allocatedEventRow.AppliedAmount = processedAmountCloseResult;
                                    allocatedEventRow.AppliedAmountForeign = processedAmountForeignResult;
                                }
                                else
                                {
                                    // create the purchase order
                                    PurchaseOrderAutoInsertDataSet.PurchaseOrderRow insertingPurchaseOrderRow =
                                            CreatePurchaseOrder(allocatedEventRow, processedAmount, processedAmountForeign);

                                    // insert the purchase order and update the identity value in the business event
                                    int? insertedPurchseOrder = InsertPurchaseOrder(insertingPurchaseOrderRow);
                                    if (insertedPurchseOrder != null)
                                    {
                                        // The new purchase order id is stored on the payment event
                                        // before its lines are re-linked, and this row is written
                                        // later by UpdateBusinessEventRows.
                                        allocatedEventRow.SourcePurchaseOrderId = insertedPurchseOrder.Value;

                                        // In case split payments, the sourcing payment line may be allocated to different orders
                                        UpdatedDepositeEventLines(connectedBizEventId.Value, insertedPurchseOrder.Value, transactionLine.TransDate,
                                                processedAmount, ref businessEventLineRows);
                                    }
                                }
                            }
                            else
                            {
                                // Clearing the id stops an unresolved payment id being written
                                // onto the allocation line.
                                connectedBizEventId = null;
                            }
                        }
                    }

                    // wire the deposits only once and only when the line record id is not available
                    if (transactionLine.IsInvoiceRecordIdNull() && !isCashPaymentDeposit)
                    {
                        int? setCashRecordId = GetValidNextSetIdCashRecordId(transactionLine);
                        if (setCashRecordId != null)
                        {
                            // get the cached business event id & amount from the line
                            if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(setCashRecordId.Value,
                                    out var info))
                            {
                                connectedBizEventId = info.BusinessEventId;
                            }

                            // attempt to resolve the linked record id
                            if (connectedBizEventId != null)
                            {
                                // it is a deposit so the update method changes
                                paymentAllocationUpdateMode = 1;

                                // next transaction is a deposit
                                isCashPaymentDeposit = true;
                            }
                        }
                    }

                    // a purchase bill event row was found
                    if (allocatedEventRow != null)
                    {
                        businessEventRows.Add(allocatedEventRow);
                    }

                    if (allocatedPurchaseOrderRow != null)
                    {
                        purchaseOrderRows.Add(allocatedPurchaseOrderRow);
                    }

                    // cache the summation of the total prior to check for the header row.
                    totalAmount += processedAmount;
                    foreignTotalAmount += processedAmountForeign;

                    // update the cashpaymentallocation line mapping
                    if (allocatedBusinessEventId != null)
                    {
                        // get the cash payment allocation row
                        BusinessEventLineAutoInsertDataSet.BusinessEventLineRow cashPaymentAllocLineRow = 
                            GetBusinessEventLineRowByParentIdAndLineNumber(allocatedBusinessEventId.Value, transactionLine.LineNumber);
                        if (cashPaymentAllocLineRow != null)
                        {
                            // update it to show the upgrade mode and purchase order or purchase event id.
                            cashPaymentAllocLineRow = UpdateCashPaymentAllocationLine(cashPaymentAllocLineRow, invId, connectedBizEventId, paymentAllocationUpdateMode);

                            // cash payment allocation updated - send to the buscniess event to update in the db
                            businessEventLineRows.Add(cashPaymentAllocLineRow);
                        }
                    }
                }
            }

            // after iterating through the line items, update the totals in the cash payment allocation by updating
            if (businessEventRow != null)
            {
                businessEventRow.AllocatedAmount = totalAmount;
                businessEventRow.AllocatedAmountForeign = foreignTotalAmount;
                businessEventRows.Add(businessEventRow);
            }

            // Events, then lines, then purchase orders are written; rows are only persisted here,
            // after the whole set is processed.
            UpdateBusinessEventRows(businessEventRows);
            UpdateBusinessEventLineRows(businessEventLineRows);
            UpdatePurchaseOrderRows(purchaseOrderRows);
        }


        protected PurchaseOrderAutoInsertDataSet.PurchaseOrderRow CreatePurchaseOrder(
            BusinessEventAutoInsertDataSet.BusinessEventRow eventRow,
            decimal appliedAmount, decimal appliedAmountForeign)
        {
            PurchaseOrderAutoInsertDataSet.PurchaseOrderRow purchaseOrderRow = _purchaseOrderTable.NewPurchaseOrderRow();
            purchaseOrderRow.DateOccurred = eventRow.DateOccurred;
            purchaseOrderRow.Description = eventRow.Description;
            purchaseOrderRow.ReferenceForCard = eventRow.ReferenceForCard;
            purchaseOrderRow.DeliveryIntention = eventRow.DeliveryIntention;
            if (!eventRow.IsAddressNull())
            {
                purchaseOrderRow.Address = eventRow.Address;
            }

            // The memo is tagged so migrator-created orders can be told apart from user entered
            // ones.
            purchaseOrderRow.Memo = !eventRow.IsMemoNull() ? $"{eventRow.Memo} - Created by Migrator" : "Created by Migrator";
            if (!eventRow.IsCommentNull())
            {
                purchaseOrderRow.Comment = eventRow.Comment;
            }
            if (!eventRow.IsShippingMethodIdNull())
            {
                purchaseOrderRow.ShippingMethodId = eventRow.ShippingMethodId;
            }
            if (!eventRow.IsCardIdNull())
            {
                purchaseOrderRow.CardId = eventRow.CardId;
            }
            if (!eventRow.IsCategoryIdNull())
            {
                purchaseOrderRow.CategoryId = eventRow.CategoryId;
            }
            eventRow.AccountId = eventRow.AccountId; // no need let's keep it to use the card's AccountsReceivableAccountId.(But this breaks the testcase)
            if (!eventRow.IsCachedAmountNull())
            {
                purchaseOrderRow.CachedAmount = eventRow.CachedAmount;
            }
            // Foreign amounts default to 0 when null, while local cached amounts are left unset.
            purchaseOrderRow.CachedAmountForeign = !eventRow.IsCachedAmountForeignNull() ? eventRow.CachedAmountForeign : 0;

            if (!eventRow.IsCachedTaxAmountNull())
            {
                purchaseOrderRow.CachedTaxAmount = eventRow.CachedTaxAmount;
            }
            purchaseOrderRow.CachedTaxAmountForeign = !eventRow.IsCachedTaxAmountForeignNull() ? eventRow.CachedTaxAmountForeign : 0;

            // The new order starts with the deposit amount already allocated and an open status.
            purchaseOrderRow.AllocatedAmount = appliedAmount;
            purchaseOrderRow.AllocatedAmountForeign = appliedAmountForeign;

            purchaseOrderRow.Status = (int)PremierPurchaseStatus.PURCHASE_ORSTATUS_OPEN;
            purchaseOrderRow.DeliveryAction = (int)PremierDeliveryAction.PURCHASE_DELIVERY_ACTION_AUTO;

            return purchaseOrderRow;
        }

        /// <summary>
        /// Saves the purchase order row to the database
        /// </summary>
        /// <param name="purchaseOrderRow"></param>
        protected int? InsertPurchaseOrder(PurchaseOrderAutoInsertDataSet.PurchaseOrderRow purchaseOrderRow)
        {
            int? newIdentity = null;
            if (purchaseOrderRow != null)
            {
                // The row is added to the shared table, so every update sends it and any earlier
                // rows still pending.
                _purchaseOrderTable.Rows.Add(purchaseOrderRow);
                // The identity seed is adjusted before insert, and a new adaptor on
                // SqlDbConnection is used; the identity is then read on that connection.
                MigrateStepHelpers.UpdateIdentityForTable("PurchaseOrder",
                                                              _purchaseOrderTableAdaptor.Connection);
                _purchaseOrderTableAdaptor = new DataSets.PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter
                {
                    Connection = SqlDbConnection
                };
                _purchaseOrderTableAdaptor.Update(_purchaseOrderTable);
                // Returns the identity of the last insert on that connection, which is this
                // purchase order.
                newIdentity = MigrateStepHelpers.SelectIdentity(_purchaseOrderTableAdaptor.Connection);
            }

            return newIdentity;
        }

        /// <summary>
        /// Update the business event line rows
        /// </summary>
        /// <param name="businessEventLineRows"></param>
        protected void UpdateBusinessEventLineRows(
            IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLineRows)
        {
            businessEventLineRows.ForEach(j => _businessEventLineTableAdaptor.Update(j));
        }

        /// <summary>
        /// Update the business event rows
        /// </summary>
        /// <param name="businessEventRows"></param>
        protected void UpdateBusinessEventRows(
            IEnumerable<BusinessEventAutoInsertDataSet.BusinessEventRow> businessEventRows)
        {
            businessEventRows.ForEach(j => _businessEventTableAdaptor.Update(j));
        }

        /// <summary>
        /// Update the purchase order rows
        /// </summary>
        /// <param name="purchaseOrderRows"></param>
        protected void UpdatePurchaseOrderRows(IEnumerable<PurchaseOrderAutoInsertDataSet.PurchaseOrderRow> purchaseOrderRows)
        {
            // The identity seed is adjusted again before updates because inserts may have run
            // since the last adjustment.
            MigrateStepHelpers.UpdateIdentityForTable("PurchaseOrder", _purchaseOrderTableAdaptor.Connection);
            _purchaseOrderTableAdaptor = new DataSets.PurchaseOrderAutoInsertDataSetTableAdapters.PurchaseOrderTableAdapter {Connection = SqlDbConnection};
            purchaseOrderRows.ForEach(j => _purchaseOrderTableAdaptor.Update(j));
        }
    }
}
