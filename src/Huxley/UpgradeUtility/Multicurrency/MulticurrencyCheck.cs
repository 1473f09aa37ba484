/*
 * Counts the records in a company data file that use multicurrency features, with one counter for
 * each MulticurrencyReport category. The path constructors open the file and own it, so Dispose
 * closes it; the constructor that takes an ISuperFile only borrows the file. ScanFile reads tax
 * code types and currency rows first, because the account scan needs the linked account ids
 * collected from currencies, and the invoice and cash scans need the tax code types. The currency,
 * account, invoice and cash loops check the cancellation token before each row and stop early,
 * which leaves partial counts; the tax reads do not check it.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace VALNEVIK.Huxley.UpgradeUtility.Multicurrency
{
    public class MulticurrencyCheck : IMulticurrencyCheck, IDisposable
    {
        #region Constants

        // File Ids
        private const short TAX_INVFILEID = 15;
        private const short TAX_CASHFILEID = 7;
        // Common Fields
        private const string REC_ID = "recordID";
        private const string INV_TYPE = "invType";
        private const string SOURCE_WINDOW = "sourceWindow";
        private const string INV_STATUS = "status";
        private const string CURRENCY_TAG = "CurrencyTag";
        private const string OWNER_PTR = "ownerPtr";
        private const string TAX_CODE_TYPE = "taxCodeType";
        private const string TAX_CODE_ID = "taxCodeID";
        private const string TAX_TOTAL = "taxTotal";
        private const string SET_ID = "setID";
        private const string ENTRY_WINDOW = "entryWindow";
        /// <summary>
        /// Read as a byte array and turned into a string before it is matched against the known
        /// currency list.
        /// </summary>
        private const string CURRENCY_CODE = "Code[4]";
        private const string SUB_ACCT_TYPE = "subAcctType";
        private const string CURRENCY_ID = "CurrencyRecordID";
        /// <summary>
        /// Account ids stored on each currency row; positive values are collected so that
        /// ScanAccountTable can leave these accounts out of its counts.
        /// </summary>
        private const string LINKED_ACCOUNT_TD = "LinkedAccounts(0)";
        private const string LINKED_ACCOUNT_TC = "LinkedAccounts(6)";

        #endregion

        /// <summary>
        /// Shared by every table accessor the scans create; each accessor is disposed at the end of
        /// its using block, and the file stays open.
        /// </summary>
        private readonly ISuperFile _superFile;
        /// <summary>
        /// True only when the path constructor opened the file itself, so that Dispose never closes
        /// a file the caller supplied.
        /// </summary>
        private readonly bool _superFileOpened;
        /// <summary>
        /// Holds "code, " pairs appended by ScanCurrencyTable; CurrencyCodeErrors trims the
        /// trailing separator.
        /// </summary>
        private readonly StringBuilder _currencyCodeErrors = new StringBuilder();
        /// <summary>
        /// A token built with false is never cancelled, so the constructors without a token always
        /// scan every row.
        /// </summary>
        private readonly CancellationToken _cancellationToken;

        public MulticurrencyCheck(string fullPath) : this(fullPath, new CancellationToken(false))
        {
        }

        /// <summary>
        /// OpenSuperFile runs before the chained constructor, so an open failure surfaces as
        /// HuxleyUpgraderException and no instance is created; the ownership flag is set only after
        /// the chained constructor has finished.
        /// </summary>
        public MulticurrencyCheck(string fullPath, CancellationToken cancellationToken) : this(OpenSuperFile(fullPath), cancellationToken)
        {
            _superFileOpened = true;
        }

        /// <summary>
        /// The caller keeps ownership here: _superFileOpened stays false and Dispose leaves the
        /// file open.
        /// </summary>
        public MulticurrencyCheck(ISuperFile superFile) : this(superFile, new CancellationToken(false))
        {
        }

        /// <summary>
        /// The shared target of every public constructor; it stores the file and token and seeds
        /// the result table.
        /// </summary>
        private MulticurrencyCheck(ISuperFile superFile, CancellationToken cancellationToken)
        {
            _superFile = superFile;
            _cancellationToken = cancellationToken;
            // Every counter is pre-seeded with zero, so the Result[x]++ increments in the scans
            // never hit a missing key, which would throw KeyNotFoundException on the read half of
            // ++.
            Result = new Dictionary<MulticurrencyReport, int>();

            // initialize the result table
            foreach (MulticurrencyReport report in Enum.GetValues(typeof(MulticurrencyReport)))
            {
                Result.Add(report, 0);
            }
        }

        /// <summary>
        /// Runs the five table passes in a fixed order and adds to Result; calling it twice on one
        /// instance adds to the existing counts, and the currency code list repeats its entries.
        /// </summary>
        public void ScanFile()
        {
            var timer = new Stopwatch();
            timer.Start();

            // Tax code types are read in full before any scan, because the invoice and cash passes
            // look up each tax row's code id in this map.
            var taxCodeTypes = ReadTaxTable();
            // The ids returned here feed straight into ScanAccountTable, so the currency pass must
            // come first.
            var linkedAccounts = ScanCurrencyTable();
            ScanAccountTable(linkedAccounts);
            ScanInvoiceTable(taxCodeTypes);
            ScanCashTransactionTable(taxCodeTypes);

            timer.Stop();
            // Casting the double truncates, so 2.9 seconds is reported as 2 and any run under one
            // second as 0.
            TimeTaken = (ulong)timer.Elapsed.TotalSeconds;
        }

        /// <summary>
        /// Always holds one entry per MulticurrencyReport value, including CurrencyCode, which
        /// counts unknown currency codes rather than transactions.
        /// </summary>
        public IDictionary<MulticurrencyReport, int> Result { get; private set; }

        public ulong TimeTaken { get; private set; }

        /// <summary>
        /// True when any counter is positive; because CurrencyCode is one of the counters, an
        /// unknown currency code alone makes this true.
        /// </summary>
        public bool DetectedTransactionFeatures => Result.Any(r => r.Value > 0);

        /// <summary>
        /// With "AAA, " and "BBB, " appended, the builder holds "AAA, BBB, " and this returns "AAA,
        /// BBB"; with no errors it returns an empty string.
        /// </summary>
        public string CurrencyCodeErrors => _currencyCodeErrors.ToString().TrimEnd(',', ' ');

        /// <summary>
        /// Makes one pass over the currency table and does two jobs: it gathers the linked account
        /// ids of each row and counts each row whose code is not in the known currency list.
        /// </summary>
        private IList<int> ScanCurrencyTable()
        {
            // May hold duplicates, for example when one account is linked from several currencies;
            // callers only test membership.
            var result = new List<int>();

            // Reference list of known currencies that each row's code is matched against.
            var currencyList = CurrencyTableMigrateStep.GetCurrencyList();

            using (var currencyTable = new PrmTableDataAccessor(eFileID.CurrencyTableFileID, _superFile))
            {
                foreach (var table in currencyTable.DataRows)
                {
                    if(_cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    
                    // Null, zero and negative values are skipped, so only real account record ids
                    // are collected.
                    var linkedAccountTc = (int?)table[LINKED_ACCOUNT_TC];
                    if (linkedAccountTc.HasValue && linkedAccountTc.Value > 0)
                    {
                        result.Add(linkedAccountTc.Value);
                    }
                    var linkedAccountTd = (int?)table[LINKED_ACCOUNT_TD];
                    if (linkedAccountTd.HasValue && linkedAccountTd.Value > 0)
                    {
                        result.Add(linkedAccountTd.Value);
                    }
                    string code = PrmDataUtility.ByteArrayToString((byte[])table[CURRENCY_CODE]);
                    // The match ignores case, so "aaa" matches a known "AAA"; each row with an
                    // unknown code is counted and listed, so a code repeated on two rows appears
                    // twice.
                    if (!currencyList.Any(a => a.Code.Equals(code, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Result[MulticurrencyReport.CurrencyCode]++;
                        _currencyCodeErrors.AppendFormat("{0}, ", code);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Counts accounts that carry a non-zero currency record id and are not currency-linked
        /// accounts, grouped by sub-account type.
        /// </summary>
        private void ScanAccountTable(IList<int> linkedAccounts)
        {
            // Maps sub-account types to report counters; a multicurrency account whose sub-type is
            // not a key here is skipped without being counted.
            var accountTypeMapping = new Dictionary<short, MulticurrencyReport>
            {
                {2, MulticurrencyReport.AccountReceivable},
                {3, MulticurrencyReport.AccountOtherCurrentAsset},
                {4, MulticurrencyReport.AccountFixedAsset},
                {5, MulticurrencyReport.AccountOtherAsset},
                {6, MulticurrencyReport.AccountCreditCard},
                {7, MulticurrencyReport.AccountPayable},
                {8, MulticurrencyReport.AccountOtherCurrentLiability},
                {9, MulticurrencyReport.AccountLongTermLiability},
                {10, MulticurrencyReport.AccountOtherLiability},
                {11, MulticurrencyReport.AccountEquity}
            };

            using (var accountTable = new PrmTableDataAccessor(eFileID.AccountTableFileID, _superFile))
            {
                foreach (var row in accountTable.DataRows)
                {
                    if (_cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    
                    // Null or zero means the account is not tied to a currency record, and the row
                    // is skipped.
                    var currencyRecordId = (int?)row[CURRENCY_ID];
                    if (currencyRecordId.HasValue && currencyRecordId.Value != 0)
                    {
                        // check if the the multicurrency account is a hidden linked account
                        var id = (int)row[REC_ID];
                        if (!linkedAccounts.Contains(id))
                        {
                            // Read only after the linked-account test, so excluded accounts never
                            // need this field.
                            var subAcctType = (short)row[SUB_ACCT_TYPE];
                            if (accountTypeMapping.ContainsKey(subAcctType))
                            {
                                Result[accountTypeMapping[subAcctType]]++;
                            }                        
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Counts currency-tagged invoices by entry window, invoice type and status, and also
        /// counts their tax rows with a non-zero total by tax code type.
        /// </summary>
        private void ScanInvoiceTable(IDictionary<int, TaxCodeType> taxCodeTypes)
        {
            // Keyed by the owner record id of the tax rows, which is matched against each
            // invoice's record id.
            var taxInfo = ReadTaxInfo(TAX_INVFILEID);
            // Returns an empty list for an invoice with no tax rows, so the tax loops below simply
            // run zero times.
            System.Func<int, List<Tuple<bool, int>>> getTaxInfo = id =>
                taxInfo.ContainsKey(id) ? taxInfo[id] : new List<Tuple<bool, int>>();

            using (var invoiceTable = new PrmTableDataAccessor(eFileID.InvoiceTableFileID, _superFile))
            {
                foreach (var table in invoiceTable.DataRows)
                {
                    if (_cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    
                    // Null or zero tags mark invoices without a foreign currency; these add
                    // nothing, not even tax counts.
                    var currencyTag = (int?)table[CURRENCY_TAG];
                    if (currencyTag.HasValue && currencyTag.Value != 0)
                    {
                        var id = (int)table[REC_ID];
                        var invType = (short)table[INV_TYPE];
                        var entryWindow = (short)table[SOURCE_WINDOW];
                        var status = (short)table[INV_STATUS];

                        // Window 27 rows are purchases and window 26 rows are sales; windows 8 and
                        // 9 only add to the historical counters, without tax inspection, and any
                        // other window adds nothing.
                        switch (entryWindow)
                        {
                            case 27: // EBIEntryWindow.Purchases_Invoices
                                // Only invoice types 2 and 4 add a purchase document count, and a
                                // status outside 0–5 adds none; the tax loop after these branches
                                // still runs for every purchase row, whatever its type.
                                if (invType == 2) // eInvoiceType.Professional
                                {
                                    switch (status)
                                    {
                                        case 2: // eInvoiceStatus.Bill
                                        case 3: // eInvoiceStatus.Completed
                                        case 4: // eInvoiceStatus.Incomplete
                                            Result[MulticurrencyReport.PurchaseBillProfessional]++;
                                            break;
                                        case 1: // eInvoiceStatus.Order
                                        case 5: // eInvoiceStatus.OrderComplete
                                            Result[MulticurrencyReport.PurchaseOrderProfessional]++;
                                            break;
                                        case 0: // eInvoiceStatus.Quote
                                            Result[MulticurrencyReport.PurchaseQuoteProfessional]++;
                                            break;
                                    }
                                }
                                else if (invType == 4) // eInvoiceType.Miscellaneous
                                {
                                    switch (status)
                                    {
                                        case 2: // eInvoiceStatus.Bill
                                        case 3: // eInvoiceStatus.Completed
                                        case 4: // eInvoiceStatus.Incomplete
                                            Result[MulticurrencyReport.PurchaseBillMiscellaneous]++;
                                            break;
                                        case 1: // eInvoiceStatus.Order
                                        case 5: // eInvoiceStatus.OrderComplete
                                            Result[MulticurrencyReport.PurchaseOrderMiscellaneous]++;
                                            break;
                                        case 0: // eInvoiceStatus.Quote
                                            Result[MulticurrencyReport.PurchaseQuoteMiscellaneous]++;
                                            break;
                                    }
                                }

                                // Each tax row with a non-zero total and a known code adds one, so
                                // an invoice with two taxed lines adds two; code types other than
                                // the three named fall back to PurchaseTax, and tax rows with a
                                // zero total or an unknown code are ignored.
                                foreach (var tax in getTaxInfo(id))
                                {
                                    if (tax.Item1 && taxCodeTypes.ContainsKey(tax.Item2))
                                    {
                                        var type = taxCodeTypes[tax.Item2];
                                        switch (type)
                                        {
                                            case TaxCodeType.Regular:
                                                Result[MulticurrencyReport.PurchaseTax]++;
                                                break;
                                            case TaxCodeType.Basic:
                                                Result[MulticurrencyReport.PurchaseTaxConsolidated]++;
                                                break;
                                            case TaxCodeType.GPTIStandAlone:
                                                Result[MulticurrencyReport.PurchaseTaxThreshold]++;
                                                break;
                                            default:
                                                Result[MulticurrencyReport.PurchaseTax]++;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case 26: // EBIEntryWindow.Sales_Invoices
                                // Statuses 2, 3 and 4 all count as invoices; status 5 and any
                                // status not listed add no document count here, but the tax rows
                                // below are still counted.
                                switch (status)
                                {
                                    case 2: // eInvoiceStatus.Bill
                                    case 3: // eInvoiceStatus.Completed
                                    case 4: // eInvoiceStatus.Incomplete
                                        switch (invType)
                                        {
                                            case 1: // eInvoiceType.Item
                                                Result[MulticurrencyReport.SaleInvItem]++;
                                                break;
                                            case 0: // eInvoiceType.Service
                                                Result[MulticurrencyReport.SaleInvService]++;
                                                break;
                                            case 3: // eInvoiceType.TimeBilling
                                                Result[MulticurrencyReport.SaleInvTimeBilling]++;
                                                break;
                                            case 4: // eInvoiceType.Miscellaneous
                                                Result[MulticurrencyReport.SaleInvMiscellaneous]++;
                                                break;
                                            case 2: // eInvoiceType.Professional
                                                Result[MulticurrencyReport.SaleInvProfessional]++;
                                                break;
                                        }
                                        break;
                                    case 0: // eInvoiceStatus.Quote
                                        switch (invType)
                                        {
                                            case 1: // eInvoiceType.Item
                                                Result[MulticurrencyReport.SaleQuoteItem]++;
                                                break;
                                            case 0: // eInvoiceType.Service
                                                Result[MulticurrencyReport.SaleQuoteService]++;
                                                break;
                                            case 3: // eInvoiceType.TimeBilling
                                                Result[MulticurrencyReport.SaleQuoteTimeBilling]++;
                                                break;
                                            case 4: // eInvoiceType.Miscellaneous
                                                Result[MulticurrencyReport.SaleQuoteMiscellaneous]++;
                                                break;
                                            case 2: // eInvoiceType.Professional
                                                Result[MulticurrencyReport.SaleQuoteProfessional]++;
                                                break;
                                        }
                                        break;
                                    case 1: // eInvoiceStatus.Order
                                        switch (invType)
                                        {
                                            case 1: // eInvoiceType.Item
                                                Result[MulticurrencyReport.SaleOrderItem]++;
                                                break;
                                            case 0: // eInvoiceType.Service
                                                Result[MulticurrencyReport.SaleOrderService]++;
                                                break;
                                            case 3: // eInvoiceType.TimeBilling
                                                Result[MulticurrencyReport.SaleOrderTimeBilling]++;
                                                break;
                                            case 4: // eInvoiceType.Miscellaneous
                                                Result[MulticurrencyReport.SaleOrderMiscellaneous]++;
                                                break;
                                            case 2: // eInvoiceType.Professional
                                                Result[MulticurrencyReport.SaleOrderProfessional]++;
                                                break;
                                        }
                                        break;
                                }

                                // Same tax tally as the purchase branch, directed to the sale
                                // counters, with unlisted code types falling back to SaleTax.
                                foreach (var tax in getTaxInfo(id))
                                {
                                    if (tax.Item1 && taxCodeTypes.ContainsKey(tax.Item2))
                                    {
                                        var type = taxCodeTypes[tax.Item2];
                                        switch (type)
                                        {
                                            case TaxCodeType.Regular:
                                                Result[MulticurrencyReport.SaleTax]++;
                                                break;
                                            case TaxCodeType.Basic:
                                                Result[MulticurrencyReport.SaleTaxConsolidated]++;
                                                break;
                                            case TaxCodeType.GPTIStandAlone:
                                                Result[MulticurrencyReport.SaleTaxThreshold]++;
                                                break;
                                            default:
                                                Result[MulticurrencyReport.SaleTax]++;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case 8:
                                Result[MulticurrencyReport.SaleHistorical]++;
                                break;
                            case 9:
                                Result[MulticurrencyReport.PurchaseHistorical]++;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts currency-tagged cash transactions by entry window, handling only the first row of
        /// each transaction set; windows 22 and 23 add per-tax counts rather than a single
        /// transaction count.
        /// </summary>
        private void ScanCashTransactionTable(IDictionary<int, TaxCodeType> taxCodeTypes)
        {
            var taxInfo = ReadTaxInfo(TAX_CASHFILEID);
            System.Func<int, List<Tuple<bool, int>>> getTaxInfo = id =>
                taxInfo.ContainsKey(id) ? taxInfo[id] : new List<Tuple<bool, int>>();

            using (var cashTransactionTable = new PrmTableDataAccessor(eFileID.CashTransactionTableFileID, _superFile))
            {
                // Starts at -1 so that the first row is handled unless its setID is itself -1.
                var currentCashSetID = -1;
                foreach (var table in cashTransactionTable.DataRows)
                {
                    if (_cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    
                    // we only need to handle the first entry in each transaction set
                    var setID = (int)table[SET_ID];
                    // Only adjacent repeats are skipped, so this relies on the rows of a set being
                    // grouped together: set ids 5, 5, 7, 5 handle the first, third and fourth
                    // rows.
                    if (setID == currentCashSetID) continue;
                    
                    // Updated before the currency check, so the first row decides for the whole
                    // set: if it is untagged, the tagged rows later in the same set are skipped as
                    // well.
                    currentCashSetID = setID;
                    var currencyTag = (int?)table[CURRENCY_TAG];
                    if (currencyTag.HasValue && currencyTag.Value != 0)
                    {
                        var id = (int)table[REC_ID];
                        var entryWindow = (short)table[ENTRY_WINDOW];

                        // Windows not listed, and those in the 98–254 group, add nothing to any
                        // counter.
                        switch (entryWindow)
                        {
                                case 19: // EBIEntryWindow.GeneralJournal
                                    Result[MulticurrencyReport.GeneralJournal]++;
                                    break;
                                // Counts each taxed line of the set's first row through the tax
                                // lookup, with no separate count for the transaction itself; a row
                                // without taxed lines adds nothing.
                                case 22:
                                    foreach (var tax in getTaxInfo(id))
                                    {
                                        if (tax.Item1 && taxCodeTypes.ContainsKey(tax.Item2))
                                        {
                                            var type = taxCodeTypes[tax.Item2];
                                            switch (type)
                                            {
                                                case TaxCodeType.Regular:
                                                    Result[MulticurrencyReport.SpendMoneyTax]++;
                                                    break;
                                                case TaxCodeType.Basic:
                                                    Result[MulticurrencyReport.SpendMoneyTaxConsolidated]++;
                                                    break;
                                                case TaxCodeType.GPTIStandAlone:
                                                    Result[MulticurrencyReport.SpendMoneyTaxThreshold]++;
                                                    break;
                                                default:
                                                    Result[MulticurrencyReport.SpendMoneyTax]++;
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                // Nothing follows the switch inside the loop, so continue here
                                // behaves the same as break: the row is left uncounted.
                                case 98:
                                case 113:
                                case 149:
                                case 165:
                                case 185:
                                case 190:
                                case 232:
                                case 253:
                                case 254:
                                    continue;
                                // These two windows both go to one shared CashOther counter.
                                case 206:
                                case 157:
                                    Result[MulticurrencyReport.CashOther]++;
                                    break;
                                // Mirrors window 22, directed to the receive-money counters, with
                                // unlisted code types falling back to ReceiveMoneyTax.
                                case 23:
                                    foreach (var tax in getTaxInfo(id))
                                    {
                                        if (tax.Item1 && taxCodeTypes.ContainsKey(tax.Item2))
                                        {
                                            var type = taxCodeTypes[tax.Item2];
                                            switch (type)
                                            {
                                                case TaxCodeType.Regular:
                                                    Result[MulticurrencyReport.ReceiveMoneyTax]++;
                                                    break;
                                                case TaxCodeType.Basic:
                                                    Result[MulticurrencyReport.ReceiveMoneyTaxConsolidated]++;
                                                    break;
                                                case TaxCodeType.GPTIStandAlone:
                                                    Result[MulticurrencyReport.ReceiveMoneyTaxThreshold]++;
                                                    break;
                                                default:
                                                    Result[MulticurrencyReport.ReceiveMoneyTax]++;
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                case 30:
                                    Result[MulticurrencyReport.ReceivePayment]++;
                                    break;
                                case 32:
                                    Result[MulticurrencyReport.SettleCredit]++;
                                    break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a map from tax code record id to its TaxCodeType, read from a short field;
        /// ToDictionary throws ArgumentException if two rows share a record id.
        /// </summary>
        private IDictionary<int, TaxCodeType> ReadTaxTable()
        {
            using (var taxTable = new PrmTableDataAccessor(eFileID.TaxCodeTableFileID, _superFile))
            {
                // The chained Select steps only carry the record id and the type into the final
                // dictionary; the whole table is read before the accessor is disposed.
                return taxTable.DataRows
                    .Select(row => new {row, recordId = (int) row[REC_ID]})
                    .Select(a => new {a, taxCodeType = (TaxCodeType) (short) a.row[TAX_CODE_TYPE]})
                    .Select(a => new {recordId = a.a.recordId, taxType = a.taxCodeType})
                    .ToDictionary(a => a.recordId, a => a.taxType);
            }
        }

        /// <summary>
        /// Groups the tax rows of the given record type by owner, giving each owner a list of
        /// (total is non-zero, tax code id) pairs; a null owner or code id becomes 0.
        /// </summary>
        private IDictionary<int, List<Tuple<bool, int>>> ReadTaxInfo(short rType)
        {
            using (var taxInvTable = new PrmTableDataAccessor(eFileID.TaxRateTableFileID, _superFile, rType))
            {
                // For example, rows for owner 12 with totals 5.00 and 0 and code ids 3 and 4 give
                // [(true, 3), (false, 4)], and the scans count only the first pair.
                return taxInvTable.DataRows
                    .Select(row => new {row, owner = (int?) row[OWNER_PTR]})
                    .Select(a => new {a, taxTotal = (decimal) a.row[TAX_TOTAL]})
                    .Select(a => new {a, taxCodeId = (int?) a.a.row[TAX_CODE_ID]})
                    .Select(a => new {taxTotal = a.a.taxTotal, taxCodeId = a.taxCodeId, owner = a.a.a.owner})
                    .GroupBy(a => a.owner)
                    .Select(g => new
                    {
                        owner = g.Key.GetValueOrDefault(),
                        taxes = g.Select(x => new Tuple<bool, int>(x.taxTotal != decimal.Zero, x.taxCodeId.GetValueOrDefault()))
                            .ToList()
                    })
                    .ToDictionary(row => row.owner, row => row.taxes);
            }
        }

        /// <summary>
        /// Creates and opens the file; an ApplicationException from either step is wrapped in
        /// HuxleyUpgraderException with the detection error code, and other exception types pass
        /// through unchanged.
        /// </summary>
        private static ISuperFile OpenSuperFile(string fullPath)
        {
            try
            {
                var ret = CSuperFile.CreateSuperFile(fullPath);
                ret.Open();
                return ret;
            }
            catch (ApplicationException ex)
            {
                throw new HuxleyUpgraderException(ExceptionCodes.EreportCantDetectMulticurrencyFeatures, ex);
            }
        }

        /// <summary>
        /// Disposes the file only when this instance opened it; a file passed in by the caller
        /// stays open for the caller to dispose.
        /// </summary>
        public void Dispose()
        {
            if (_superFileOpened && _superFile != null)
                _superFile.Dispose();
        }
    }
}
