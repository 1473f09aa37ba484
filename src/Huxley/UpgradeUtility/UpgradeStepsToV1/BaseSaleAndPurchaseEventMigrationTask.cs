/*
 * Copies legacy sale-and-purchase rows into new event entities for the derived migration tasks.
 * The shared steps cover header fields, common, item and freight lines, tax lines, event property
 * rows, activity-slip transactions and later corrections to the tax basis of tax transaction
 * components. InitialiseTask must run first: it binds the six constructor-created adapters to the
 * SQL CE connection, resets the static currency state, and loads the default freight accounts and
 * the suppliers flagged for taxable payments. MigrateSaleAndPurchaseEventProperties then sets the
 * static _isMulticurrency and _exchangeRate from the current header, and the line, freight and tax
 * methods read those values, so each header must be migrated before its lines. Other lookups run
 * direct queries on the same connection, and caching terms and tax codes on first use avoids
 * repeated reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipInvoiceMappingDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipTransactionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipTransactionLineDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionLinesDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyTagDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.DiscountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EventPropertyDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseBalancesStoredProcDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesLineDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SupplierBuyingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.VendorCardDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.EntityDataSet;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using SaleAndPurchaseRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet.SaleAndPurchaseRow;
using SaleAndPurchaseLineRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow;
using SaleAndPurchaseTextRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSet.SaleAndPurchaseTextRow;
using CashTransactionRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionDataSet.CashTransactionRow;
using TaxInformationRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSet.TaxInformationRow;
using BusinessEventRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventDataSet.BusinessEventRow;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Abstract base for tasks that turn SaleAndPurchase rows into sale or purchase events; it adds
    /// sale/purchase-specific mapping on top of the tax transaction migration inherited from
    /// BaseEventTaxTransactionMigrationTask.
    /// </summary>
    public abstract class BaseSaleAndPurchaseEventMigrationTask : BaseEventTaxTransactionMigrationTask
    {
        #region Fields

        private readonly SaleAndPurchaseTableAdapter _salesAndPurchasesTableAdapter;
        private readonly SaleAndPurchaseLineTableAdapter _salesAndPurchasesLineTableAdapter;
        private readonly EventPropertyTableAdapter _eventPropertyTableAdapter;
        private readonly SaleAndPurchaseTextTableAdapter _saleAndPurchaseTextTableAdapter;
        private readonly ActivitySlipTransactionTableAdapter _activitySlipTransactionTableAdapter;
        private readonly ActivitySlipTransactionLineTableAdapter _activitySlipTransactionLineTableAdapter;

        /// <summary>
        /// Static, so one value is shared by every instance of every derived task; it describes
        /// whichever header was migrated most recently and is read by all the line and tax methods
        /// that follow.
        /// </summary>
        protected static bool _isMulticurrency;
        /// <summary>
        /// The CurrencyTag exchange rate of the current header, as stored in the legacy data; the
        /// event itself stores the reciprocal, and UpdateTaxTransactionTaxBasis multiplies foreign
        /// amounts by this value to get local ones.
        /// </summary>
        protected static decimal _exchangeRate;
        /// <summary>
        /// Default receivable freight account, or null when the company default account map has no
        /// entry for that account type; freight lines on sales keep their existing AccountId in
        /// that case.
        /// </summary>
        private static int? _arFreightAcctId;
        /// <summary>
        /// Default payable freight account used for freight lines on purchases; null when no
        /// default of that type was mapped.
        /// </summary>
        private static int? _apFreightAcctId;

        /// <summary>
        /// Supplier card ids whose buying details have taxable payments reporting switched on; it
        /// stays null until InitialiseTask fills it, so MigrateTaxablePayments depends on that
        /// call.
        /// </summary>
        private IEnumerable<int> _suppliersIdsWithTaxablePayments;
        private TaxInformationTableAdapter _taxInformationTableAdapter;
        /// <summary>
        /// Backing table for Term; it stays null until the property is first read.
        /// </summary>
        private TermsAutoInsertDataSet.TermDataTable _term;
        /// <summary>
        /// Card type codes compared against Card.CardType in the cost-per-hour lookups; customers
        /// never yield a cost per hour.
        /// </summary>
        private const int CUSTTYPE = 15; // cardType customer
        private const int VENDTYPE = 16; // cardType supplier
        private const int EMPTYPE = 17; // cardType employee

        /// <summary>
        /// Static cache of the whole TaxCode table, shared across instances and loaded once by
        /// GetTaxCodeRowById; rows added to TaxCode after that first load are not seen.
        /// </summary>
        private static TaxCodeDataSet.TaxCodeDataTable _taxCodes;

        /// <summary>
        /// Reads the full Term table on first access and serves every later lookup from memory;
        /// GetTermsTableRowById filters it by RecordID.
        /// </summary>
        private IEnumerable<TermsAutoInsertDataSet.TermRow> Term
        {
            get
            {
                if (_term == null)
                {
                    _term = new TermsAutoInsertDataSet.TermDataTable();
                    GetData2(_term, SqlDbConnection, string.Format("SELECT * from Term"));
                }
                return _term;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Adapters are created without a connection; InitialiseTask assigns one, and none of them
        /// can be used before that.
        /// </summary>
        protected BaseSaleAndPurchaseEventMigrationTask()
        {
            _salesAndPurchasesTableAdapter = new SaleAndPurchaseTableAdapter();
            _salesAndPurchasesLineTableAdapter = new SaleAndPurchaseLineTableAdapter();
            _saleAndPurchaseTextTableAdapter = new SaleAndPurchaseTextTableAdapter();
            _eventPropertyTableAdapter = new EventPropertyTableAdapter();
            _activitySlipTransactionTableAdapter = new ActivitySlipTransactionTableAdapter();
            _activitySlipTransactionLineTableAdapter = new ActivitySlipTransactionLineTableAdapter();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the base initialisation first, then binds the adapters and loads the state that
        /// later migration calls read.
        /// </summary>
        public override void InitialiseTask(System.Data.SqlServerCe.SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);

            _salesAndPurchasesTableAdapter.Connection = dbConnection;
            _salesAndPurchasesLineTableAdapter.Connection = dbConnection;
            _saleAndPurchaseTextTableAdapter.Connection = dbConnection;
            _eventPropertyTableAdapter.Connection = dbConnection;
            _activitySlipTransactionTableAdapter.Connection = dbConnection;
            _activitySlipTransactionLineTableAdapter.Connection = dbConnection;
            // Resets the static currency state so that values left by a previous task or header do
            // not leak into the first header of this run.
            _isMulticurrency = false;
            _exchangeRate = 0;
            // Each lookup yields null when the company default account map lacks the type, which
            // leaves freight lines without a default account.
            _arFreightAcctId = GetDefaultAccountAccountId((int)PremierDefaultAccountType.cACAR);
            _apFreightAcctId = GetDefaultAccountAccountId((int)PremierDefaultAccountType.cACAP);

            using (var ta = new SupplierBuyingDetailsTableAdapter { Connection = dbConnection })
            {
                var tbl = ta.GetData();
                // The filter expression selects only rows whose taxable payments flag is true;
                // ToList runs the projection at once, while the adapter is still in its using
                // block.
                _suppliersIdsWithTaxablePayments =
                    tbl.Select(tbl.TaxablePaymentsReportingColumn + " = true").Select(r => r.Field<int>(tbl.SupplierIdColumn)).ToList();
            }
        }

        /// <summary>
        /// Returns the mapped account id for the default account type, or null when the map has no
        /// entry for that type rather than throwing on a missing key.
        /// </summary>
        private static int? GetDefaultAccountAccountId(int index)
        {
            return !UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(index) ? (int?)null : UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[index];
        }

        /// <summary>
        /// Fills the shared header fields of an event from a legacy row. As a side effect it sets
        /// the static currency state used by the later line methods, and for time-billing invoices
        /// it can insert activity-slip transaction rows.
        /// </summary>
        protected void MigrateSaleAndPurchaseEventProperties(ISaleAndPurchaseEvent saleAndPurchaseEvent, SaleAndPurchaseRow saleAndPurchaseRow)
        {
            saleAndPurchaseEvent.RecordID = saleAndPurchaseRow.RecordID;
            saleAndPurchaseEvent.DateOccurred = saleAndPurchaseRow.Date;
            saleAndPurchaseEvent.DateOccurredIs13Period = saleAndPurchaseRow.Ivf.GetBooleanFromBitFields(PurchaseIVFType.cDateOccuredInLast13Period);
            saleAndPurchaseEvent.Description = saleAndPurchaseRow.OrderNumber;
            saleAndPurchaseEvent.ReferenceForCard = saleAndPurchaseRow.TheirOrderNumber;
            saleAndPurchaseEvent.DeliveryAction = 0;
            saleAndPurchaseEvent.DeliveryIntention = 0;

            // Delivery types up to and including the fax value are shifted by one, so 0 becomes 1;
            // any larger value leaves DeliveryIntention at 0.
            if (saleAndPurchaseRow.InvoiceDeliveryType <= (int)PremierInvoiceDeliveryWayType.cDeliveryMethodFax)
            {
                saleAndPurchaseEvent.DeliveryIntention = saleAndPurchaseRow.InvoiceDeliveryType + 1;
            }

            if (!saleAndPurchaseRow.IsTermRecordIdNull())
            {
                // Each header with a term copies that term into a newly inserted Terms row and
                // links the new id; GetTermsTableRowById throws when the legacy id is not in the
                // Term table.
                saleAndPurchaseEvent.TermsId = InsertTermsRow(GetTermsTableRowById(saleAndPurchaseRow.TermRecordId));
            }

            if (!saleAndPurchaseRow.IsPromiseDateNull())
            {
                saleAndPurchaseEvent.PromisedDate = saleAndPurchaseRow.PromiseDate;
            }

            // set default values
            saleAndPurchaseEvent.Address = string.Empty;

            // get Address, Memo, Comment from SaleAndPurchaseText
            if (!saleAndPurchaseRow.IsSaleAndPurchaseTextRecordIdNull())
            {
                // Only a text row that is found replaces the empty address; when none is found,
                // Memo and Comment are left untouched.
                var salesAndPurchasesTextRow = GetSalesAndPurchasesTextById(saleAndPurchaseRow.SaleAndPurchaseTextRecordId);
                if (salesAndPurchasesTextRow != null)
                {
                    saleAndPurchaseEvent.Address = salesAndPurchasesTextRow.AlphaInfo1;
                    saleAndPurchaseEvent.Memo = salesAndPurchasesTextRow.AlphaInfo2;
                    saleAndPurchaseEvent.Comment = salesAndPurchasesTextRow.AlphaInfo3;
                }
            }

            if (!saleAndPurchaseRow.IsShippingMethodRecordIdNull())
            {
                saleAndPurchaseEvent.ShippingMethodId = saleAndPurchaseRow.ShippingMethodRecordId;
            }

            if (!saleAndPurchaseRow.IsCustomerCardRecordIdNull())
            {
                saleAndPurchaseEvent.CardId = saleAndPurchaseRow.CustomerCardRecordId;
            }

            // Closed rows leave freight out of the cached amount. For example, OriginalAmount 100
            // and TotalFreight 10 give 110 when open and 100 when closed.
            var wasClosed = saleAndPurchaseRow.Status == (int)PremierSaleAndPurchaseStatusType.cPSTClosed;
            saleAndPurchaseEvent.CachedAmount = saleAndPurchaseRow.OriginalAmount + (wasClosed ? 0 : saleAndPurchaseRow.TotalFreight);

            if (!saleAndPurchaseRow.IsCategoryRecordIdNull())
            {
                saleAndPurchaseEvent.CategoryId = saleAndPurchaseRow.CategoryRecordId;
            }

            if (!saleAndPurchaseRow.IsReferralSourceRecordIdNull())
            {
                saleAndPurchaseEvent.ReferralSourceId = saleAndPurchaseRow.ReferralSourceRecordId;
            }

            if (!saleAndPurchaseRow.IsSaleCardRecordIdNull())
            {
                saleAndPurchaseEvent.SalesPersonId = saleAndPurchaseRow.SaleCardRecordId;
            }

            saleAndPurchaseEvent.CachedTaxAmount = saleAndPurchaseRow.TotalTaxes;

            if (saleAndPurchaseRow.Status == (int)PremierSaleAndPurchaseStatusType.cPSTClosed)
            {
                // For a closed row, this finds another row with the same SetId whose status is
                // neither 0 nor 1, and links its RecordID as the back-ordered sale or purchase;
                // with no match, neither link is set.
                var invoiceRecordId = GetInvoiceOrBillFromOrderBySetId(saleAndPurchaseRow.SetId);

                if (invoiceRecordId != null)
                {
                    // for sales
                    if ((int)PremierSaleAndPurchaseType.cPSTTSale == saleAndPurchaseRow.RecordType)
                    {
                        saleAndPurchaseEvent.BackOrderedSaleEventId = invoiceRecordId;
                    }

                    // for purchases
                    else
                    {
                        saleAndPurchaseEvent.BackOrderedPurchaseEventId = invoiceRecordId;
                    }
                }
            }

            // Foreign totals default to zero and are filled only when the row carries a currency
            // tag that resolves to a CurrencyTag row.
            saleAndPurchaseEvent.CachedAmountForeign = 0;
            saleAndPurchaseEvent.CachedTaxAmountForeign = 0;

            if (!saleAndPurchaseRow.IsCurrencyTagRecordIdNull())
            {
                var currencyTagRow = GetForeignCurrencyTag((int?)saleAndPurchaseRow.CurrencyTagRecordId);
                if (currencyTagRow != null)
                {
                    var currency = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper(currencyTagRow.CurrencyRecordId);
                    saleAndPurchaseEvent.ForeignCurrencyId = currency.Id;
                    saleAndPurchaseEvent.ForeignCurrencyCode = currency.Code;
                    // The legacy rate is stored in the shared static before it is checked, so it
                    // is also what SetMultiCurrencyInfo and the tax basis update will use.
                    _exchangeRate = (decimal)currencyTagRow.ExchangeRate;

                    // A zero or negative rate stops the migration with an upgrader exception
                    // naming the row, which also keeps the reciprocal below from dividing by zero.
                    if (_exchangeRate <= 0)
                    {
                        throw new HuxleyUpgraderException(ExceptionCodes.EntityErrorZeroExchangeRate, string.Concat("Sale and Purchase Transaction: ", saleAndPurchaseRow.RecordID.ToString(), ". Exchange Rate must be greater than zero."));
                    }

                    // The event rate is the reciprocal rounded to 8 places away from zero: a
                    // legacy rate of 0.75 gives 1.33333333.
                    saleAndPurchaseEvent.CurrencyExchangeRate = Decimal.Round(1 / _exchangeRate, 8, MidpointRounding.AwayFromZero);
                    saleAndPurchaseEvent.CachedAmountForeign = saleAndPurchaseRow.OriginalAmountForeign + (wasClosed ? 0 : saleAndPurchaseRow.TotalFreightForeign);
                    saleAndPurchaseEvent.CachedTaxAmountForeign = saleAndPurchaseRow.TotalTaxesForeign;
                    // The local cached amount is recomputed from the foreign one: 75 foreign at
                    // 1.33333333 gives 56.25000014, rounded to 56.25.
                    saleAndPurchaseEvent.CachedAmount = Decimal.Round(saleAndPurchaseEvent.CachedAmountForeign / saleAndPurchaseEvent.CurrencyExchangeRate, 2, MidpointRounding.AwayFromZero);
                    _isMulticurrency = true;
                }
            }
            else
            {
                _isMulticurrency = false;
            }

            // Timebilling
            if (IsTimebillingLayoutType((PremierSaleAndPurchaseLayoutType)saleAndPurchaseRow.InvType))
            {
                if (IsActivitySlipInvoice(saleAndPurchaseRow.RecordID))
                {
                    var activitySlipTransactionId = InsertActivitySlipTransaction(saleAndPurchaseRow);

                    // The id is assigned only when the insert returned a value.
                    if (activitySlipTransactionId != null)
                    {
                        saleAndPurchaseEvent.ActivitySlipTransactionId = activitySlipTransactionId.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the trade account from the given cash transaction row; when that row has no
        /// account, AccountID is left as it was.
        /// </summary>
        protected static void MigrateSaleAndPurchaseEventTradeAccountIdProperty(ISaleAndPurchaseInvoicedEvent saleAndPurchaseEvent, CashTransactionRow firstCashTransactionRow)
        {
            if (!firstCashTransactionRow.IsAccountRecordIdNull())
            {
                saleAndPurchaseEvent.AccountID = firstCashTransactionRow.AccountRecordId;
            }
        }

        /// <summary>
        /// Builds a freight line: the account depends on whether the header is a purchase (payable
        /// default) or a sale (receivable default), and it stays unchanged when that default is
        /// missing.
        /// </summary>
        protected void MigrateFreightLineProperties(ISaleAndPurchaseEventLine eventLineRow, SaleAndPurchaseRow spRow)
        {
            if (spRow.IsPurchase)
            {
                if (_apFreightAcctId.HasValue)
                {
                    eventLineRow.AccountId = _apFreightAcctId.GetValueOrDefault(-1);
                }
            }
            else
            {
                if (_arFreightAcctId.HasValue)
                {
                    eventLineRow.AccountId = _arFreightAcctId.GetValueOrDefault(-1);
                }
            }

            eventLineRow.Amount = spRow.TotalFreight;
            // Foreign freight is written only for multicurrency headers; otherwise it is zero.
            eventLineRow.AmountForeign = _isMulticurrency ? spRow.TotalFreightForeign : 0;
        }

        /// <summary>
        /// Copies the fields that every sale or purchase line type shares, using the static
        /// currency flag set by the header migration.
        /// </summary>
        protected void MigrateCommonLineProperties(ISaleAndPurchaseEventLine eventLineRow, SaleAndPurchaseLineRow lineRow)
        {
            // AccountId
            if (!lineRow.IsAccountRecordIdNull())
            {
                eventLineRow.AccountId = lineRow.AccountRecordId;
            }

            // JobId
            if (!lineRow.IsJobRecordIdNull())
            {
                eventLineRow.JobId = lineRow.JobRecordId;
            }

            // Description
            if (!lineRow.IsAlphaFileRecordIdNull())
            {
                // Descriptions come from the alpha data file and are cut to 255 characters; each
                // cut is logged as a warning naming the event line.
                var alphaInfo1 = AlphaData.GetAlphaInfo1(lineRow.AlphaFileRecordId);
                if (alphaInfo1.Length > 255)
                {
                    alphaInfo1 = alphaInfo1.Left(255);
                    UpgradeLogging.WarningList.Add("SaleAndPurchaseEventLine: " + eventLineRow.RecordID + " Description text is too long. Truncated to 255 characters.");
                }

                eventLineRow.Description = alphaInfo1;
            }
            else
            {
                // Lines without alpha data get an empty description rather than null.
                eventLineRow.Description = string.Empty;
            }

            // LineDate
            if (!lineRow.IsLineDateNull())
            {
                eventLineRow.Date = lineRow.LineDate;
            }

            // Amount
            eventLineRow.Amount = lineRow.TotalAmount;

            // IsReimbursed
            eventLineRow.IsReimbursed = false;
            // Reimbursement is looked up only for job lines and defaults to false for all other
            // lines.
            if (!lineRow.IsJobRecordIdNull())
            {
                // Use linerow.RecordID when determining if line is reimbursed by a CashTransactionLine row.
                eventLineRow.IsReimbursed = GetJobReimbursedStatusSP(lineRow.RecordID, lineRow.JobRecordId);
            }

            // AmountForeign
            eventLineRow.AmountForeign = _isMulticurrency ? lineRow.TotalAmountForeign : 0;
        }

        /// <summary>
        /// Creates a tax transaction for one line and links it to the event line, returning its id,
        /// or null when the line has no tax code. The amounts are foreign when the header is
        /// multicurrency and local otherwise, and they are negated when tax is collected, so a
        /// TotalAmount of 100 becomes a basis of -100 on a collected-tax line.
        /// </summary>
        protected int? MigrateTaxLineProperties(SaleAndPurchaseRow saleAndPurchase, ISaleAndPurchaseTaxEventLine eventLineRow, SaleAndPurchaseLineRow lineRow, IEnumerable<TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            if (lineRow.IsTaxCodeRecordIdNull()) return null;

            var taxBasisAmountForeign = _isMulticurrency ? lineRow.TotalAmountForeign : lineRow.TotalAmount;
            taxBasisAmountForeign = isTaxCollected ? -taxBasisAmountForeign : taxBasisAmountForeign;
            var taxInclusiveAmountForeign = _isMulticurrency ? lineRow.InclusiveAmountForeign : lineRow.InclusiveAmount;
            taxInclusiveAmountForeign = isTaxCollected ? -taxInclusiveAmountForeign : taxInclusiveAmountForeign;
            var totalFreightForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : saleAndPurchase.TotalFreight;
            totalFreightForeign = isTaxCollected ? -totalFreightForeign : totalFreightForeign;

            // The sale flag, freight tax settings and currency settings are set fresh on every
            // call, immediately before MigrateTaxTransaction runs.
            SetIsSaleTransaction(!saleAndPurchase.IsPurchase);

            if (!saleAndPurchase.IsTaxCodeRecordIdNull())
            {
                // For an ordinary line, the header's freight and tax code are passed with the
                // second flag false; a header without a tax code passes no freight and a zero
                // amount.
                SetFreightTaxInfo(saleAndPurchase.HasFreight, false, saleAndPurchase.TaxCodeRecordId, totalFreightForeign);
            }
            else
            {
                SetFreightTaxInfo(false, false, null, 0.0M);
            }

            SetMultiCurrencyInfo(_isMulticurrency, _exchangeRate);
            var isTaxInclusiveOnScreen = saleAndPurchase.Ivf.GetBooleanFromBitFields(PurchaseIVFType.cIsTaxInclusiveOnScreen);
            // The credit balance flag comes from the sign of the local inclusive amount, even when
            // the header is multicurrency.
            var isLineInclusiveCreditBalance = lineRow.InclusiveAmount < 0;
            var taxTransactionId = MigrateTaxTransaction(saleAndPurchase.Date, lineRow.TaxCodeRecordId, taxInformationRows, isTaxCollected, 
                taxBasisAmountForeign, taxInclusiveAmountForeign, 
                isLineInclusiveCreditBalance, false, isTaxInclusiveOnScreen, lineRow.RecordID, true);

            if (taxTransactionId != null)
            {
                eventLineRow.TaxTransactionId = taxTransactionId.Value;
            }

            return taxTransactionId;
        }

        /// <summary>
        /// The freight version of the tax line migration: it uses the header's own tax code and
        /// freight totals, returning null when the header has no tax code.
        /// </summary>
        protected int? MigrateFreightTaxLineProperties(SaleAndPurchaseRow saleAndPurchase, ISaleAndPurchaseTaxEventLine eventLineRow, IEnumerable<TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            if (saleAndPurchase.IsTaxCodeRecordIdNull()) return null;

            var totalFreightForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : saleAndPurchase.TotalFreight;
            totalFreightForeign = isTaxCollected ? -totalFreightForeign : totalFreightForeign;
            var totalInclusiveFreightForeign = _isMulticurrency ? saleAndPurchase.TotalInclusiveFreightForeign : saleAndPurchase.TotalInclusiveFreight;
            // Only the inclusive amount passed as the basis is negated; the credit balance test
            // below uses the sign of the un-negated inclusive freight.
            var taxInclusiveAmountForeign = isTaxCollected ? -totalInclusiveFreightForeign : totalInclusiveFreightForeign;

            SetIsSaleTransaction(!saleAndPurchase.IsPurchase);
            // Both freight flags are true here, marking this tax transaction as the freight one,
            // unlike ordinary lines.
            SetFreightTaxInfo(true, true, saleAndPurchase.TaxCodeRecordId, totalFreightForeign);
            SetMultiCurrencyInfo(_isMulticurrency, _exchangeRate);
            var isTaxInclusiveOnScreen = saleAndPurchase.Ivf.GetBooleanFromBitFields(PurchaseIVFType.cIsTaxInclusiveOnScreen);
            var taxTransactionId = MigrateTaxTransaction(saleAndPurchase.Date, saleAndPurchase.TaxCodeRecordId, taxInformationRows, isTaxCollected, 
                totalFreightForeign, taxInclusiveAmountForeign, 
                (totalInclusiveFreightForeign<0), false, 
                isTaxInclusiveOnScreen, saleAndPurchase.RecordID, true);

            if (taxTransactionId != null)
            {
                eventLineRow.TaxTransactionId = taxTransactionId.Value;
            }

            return taxTransactionId;
        }

        /// <summary>
        /// Copies item-specific line fields; it is static because it reads only the static currency
        /// flag.
        /// </summary>
        protected static void MigrateItemLineProperties(ISaleAndPurchaseItemEventLine eventLineRow, SaleAndPurchaseLineRow lineRow)
        {
            // ItemId
            if (!lineRow.IsItemRecordIdNull())
            {
                eventLineRow.ItemId = lineRow.ItemRecordId;
            }

            // ActivityId
            if (!lineRow.IsActivityRecordIdNull())
            {
                eventLineRow.ActivityId = lineRow.ActivityRecordId;
            }

            eventLineRow.UnitAmount = lineRow.UnitPrice;
            eventLineRow.UnitAmountForeign = _isMulticurrency ? lineRow.UnitPriceForeign : 0;
            eventLineRow.UnitAmountInclusive = lineRow.InclusivePrice;
            eventLineRow.UnitAmountInclusiveForeign = _isMulticurrency ? lineRow.InclusivePriceForeign : 0;

            var multiUnitPrice = _isMulticurrency ? lineRow.UnitPriceForeign : lineRow.UnitPrice;
            var totalAmount = _isMulticurrency ? lineRow.TotalAmountForeign : lineRow.TotalAmount;
            var discount = _isMulticurrency ? lineRow.DiscountForeign : lineRow.Discount;

            // The discount percentage is derived from quantity, unit price and total in the active
            // currency. For example, quantity 3 at 10 with total 25 gives (30 - 25) / 30 * 100 =
            // 16.666…
            var amountBeforeDiscount = (lineRow.Quantity*multiUnitPrice);
            var percentageDiscount = amountBeforeDiscount != 0 ? ((amountBeforeDiscount - totalAmount)/amountBeforeDiscount)*100 : 0;

            // When the derived value rounded to 2 places equals the stored Discount (16.67 in the
            // example), the 4-place value 16.6667 is kept for precision; otherwise the stored
            // Discount is used as is. A zero pre-discount amount gives 0.
            eventLineRow.PercentDiscount = Math.Round(percentageDiscount, 2, MidpointRounding.AwayFromZero).CompareTo(discount) == 0
                                                     ? Math.Round(percentageDiscount, 4, MidpointRounding.AwayFromZero)
                                                     : discount;

            eventLineRow.UnitCount = lineRow.Quantity;

            // Location Id
            if (!lineRow.IsLocationRecordIdNull())
            {
                eventLineRow.LocationId = lineRow.LocationRecordId;
            }
        }

        /// <summary>
        /// Inserts three event property rows for the event: the screen it was created by, the
        /// tax-inclusive display flag and the layout type.
        /// </summary>
        protected void MigrateEventProperty(ISaleAndPurchaseEvent saleAndPurchaseEvent, SaleAndPurchaseRow saleAndPurchaseRow)
        {
            //EventWindow
            var sourceWindow = saleAndPurchaseRow.SourceWindow;
            // Rows with an unknown source window are attributed to the sale invoice screen for
            // sales and to the purchase bill screen for everything else.
            if (sourceWindow == (int)WindowType.cWindowTypeUnknown)
            {
                if ((int)PremierSaleAndPurchaseType.cPSTTSale == saleAndPurchaseRow.RecordType)
                {
                    sourceWindow = (int)WindowType.cWindowSaleAndPurchaseEnterSaleInvoice;
                }
                else
                {
                    sourceWindow = (int)WindowType.cWindowSaleAndPurchaseEnterPurchaseBill;
                }
            }

            _eventPropertyTableAdapter.Insert((int)EventPropertyType.PROPERTY_INT,
                                              saleAndPurchaseEvent.RecordID,
                                              EventPropertyKeys.CreatedByScreen,
                                              null,
                                              sourceWindow);

            var booleanIvfTaxInclusive = saleAndPurchaseRow.Ivf.GetBooleanFromBitFields(PurchaseIVFType.cIsTaxInclusiveOnScreen);
            _eventPropertyTableAdapter.Insert((int)EventPropertyType.PROPERTY_BOOL,
                                                saleAndPurchaseEvent.RecordID,
                                                EventPropertyKeys.IsTaxInclusiveOnScreen,
                                                null,
                                                booleanVal: booleanIvfTaxInclusive);

            var layout = saleAndPurchaseRow.InvType;
            _eventPropertyTableAdapter.Insert((int)EventPropertyType.PROPERTY_INT,
                                              saleAndPurchaseEvent.RecordID,
                                              EventPropertyKeys.Layout,
                                              null,
                                              layout);
        }

        /// <summary>
        /// Sets the invoiced-event fields: purchase order links, whether the event can be edited or
        /// deleted, receipt printing, and cached closing and payment dates.
        /// </summary>
        protected void MigrateSaleAndPurchaseInvoicedProperties(ISaleAndPurchaseInvoicedEvent saleAndPurchaseEvent, SaleAndPurchaseRow saleAndPurchaseRow)
        {
            if (saleAndPurchaseEvent.Type == (short)BusinessEventType.PurchaseOrder && saleAndPurchaseRow.Status == (int)PremierSaleAndPurchaseStatusType.cPSTClosed)
            {
                // A closed purchase order that was closed by a stock update, and that has an
                // inventory item record, points its reversal at that record.
                if (saleAndPurchaseRow.OrderStatus == (int)PurchaseOrderStatusType.cPurchaseOrderClosedByStockUpdate && (!saleAndPurchaseRow.IsInventoryItemRecordIdNull()))
                {
                    saleAndPurchaseEvent.ReversalBusinessEventId = saleAndPurchaseRow.InventoryItemRecordId;
                }

                saleAndPurchaseEvent.SourcePurchaseOrderId = saleAndPurchaseRow.RecordID;
            }

            // Editability is cleared in turn by three checks: the cash-matching lock bit, an
            // unknown source window, and a date earlier than the start of the current financial
            // year.
            saleAndPurchaseEvent.IsEditable = !saleAndPurchaseRow.Ivf.GetBooleanFromBitFields(PurchaseIVFType.cIsLockedForCashMatching);

            if (saleAndPurchaseEvent.IsEditable)
            {
                saleAndPurchaseEvent.IsEditable = saleAndPurchaseRow.SourceWindow != (int)WindowType.cWindowTypeUnknown;
            }

            if (saleAndPurchaseRow.Date.CompareTo(CurrentFinancialBeginDate) < 0)
            {
                saleAndPurchaseEvent.IsEditable = false;
            }

            // Deletability simply mirrors the final editability.
            saleAndPurchaseEvent.IsDeletable = saleAndPurchaseEvent.IsEditable;

            saleAndPurchaseEvent.ReceiptPrinted = false;

            PremierProductInfo macPremierProductCode = UpgradeVersionLegacyToV1Helper.PremierProductCode;

            // Only quotes and sales orders in the basic product edition are marked as receipt
            // printed; every other event gets false.
            if ((saleAndPurchaseEvent.Type == (short)BusinessEventType.Quote) || (saleAndPurchaseEvent.Type == (short)BusinessEventType.SalesOrder))
            {
                if (macPremierProductCode.IsBasic)
                {
                    saleAndPurchaseEvent.ReceiptPrinted = true;
                }
            }

            // set the CachedDateClosed when the transaction is paid
            if (!saleAndPurchaseRow.IsDateNull() &&
                saleAndPurchaseRow.Status == (int) PremierSaleAndPurchaseStatusType.cPSTPaid)
            {
                var cachedDateClosed = saleAndPurchaseRow.Date;
                // A paid row closes PaidDays after its date; for example, PaidDays 30 gives a
                // closing date 30 days after the row date.
                cachedDateClosed = cachedDateClosed.AddDays(saleAndPurchaseRow.PaidDays);
                saleAndPurchaseEvent.CachedDateClosed = cachedDateClosed;
            }

            saleAndPurchaseEvent.CachedLastPaymentDate = saleAndPurchaseRow.Date;

            saleAndPurchaseEvent.IsSystem = false;
            saleAndPurchaseEvent.CardFirstName = string.Empty;
            saleAndPurchaseEvent.CardLastName = string.Empty;
            saleAndPurchaseEvent.CardCompanyName = string.Empty;
        }

        /// <summary>
        /// Flags taxable payments reporting only on purchase bills whose card id is in the supplier
        /// list loaded by InitialiseTask; every other event is set to false.
        /// </summary>
        protected void MigrateTaxablePayments(BusinessEventRow eventRow)
        {
            eventRow.TaxablePaymentsReporting = false;
            if (eventRow.Type == (int) BusinessEventType.PurchaseBill)
            {
                if (_suppliersIdsWithTaxablePayments.Contains(eventRow.CardId))
                {
                    eventRow.TaxablePaymentsReporting = true;
                }
            }
        }

        /// <summary>
        /// Checks the activity-slip invoice map for a key made of the sale-and-purchase journal
        /// type and the record id, joined by an underscore; an empty map returns false without
        /// building the key.
        /// </summary>
        private static bool IsActivitySlipInvoice(int recId)
        {
            if (UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap.Count <= 0)
            {
                return false;
            }

            var key = string.Format("{0}_{1}",
                                    (int) premierTransactionJournalType.cJournalTypeSaleAndPurchase,
                                    recId);
            return UpgradeVersionLegacyToV1Helper.ActivitySlipInvoiceMap.ContainsKey(key);
        }

        /// <summary>
        /// Inserts one activity-slip transaction header for the customer and date, then one line
        /// per mapping row that points at this invoice, in mapping RecordID order, and returns the
        /// header id.
        /// </summary>
        private int? InsertActivitySlipTransaction(SaleAndPurchaseRow spRow)
        {
            // Transaction header
            var rowId = _activitySlipTransactionTableAdapter.Insert(spRow.CustomerCardRecordId, spRow.Date, string.Empty);

            var activitySlipInvoiceMappingRows = GetActivitySlipInvoiceMappingRowsByInvoiceId(spRow.RecordID);
            foreach (var activitySlipInvoiceMappingRow in activitySlipInvoiceMappingRows)
            {
                InsertActivitySlipTransactionLine(activitySlipInvoiceMappingRow, rowId);
            }

            return rowId;
        }

        /// <summary>
        /// Unit cost is the provider's cost per hour times the allocated units, for example 40 ×
        /// 2.5 = 100; it stays null when the provider is a customer or has no cost recorded.
        /// </summary>
        private void InsertActivitySlipTransactionLine(ActivitySlipInvoiceMappingDataSet.ActivitySlipInvoiceMappingRow activitySlipInvoiceMappingRow, int parentId)
        {
            var costPerHour = GetCostPerHourFromActivitySlip(activitySlipInvoiceMappingRow.SlipPtr);
            decimal? unitCost = null;
            if (costPerHour != null)
            {
                unitCost = costPerHour.Value*activitySlipInvoiceMappingRow.AllocatedUnits;
            }

            _activitySlipTransactionLineTableAdapter.Insert(parentId,
                                                            activitySlipInvoiceMappingRow.AllocatedDollars,
                                                            activitySlipInvoiceMappingRow.AllocatedUnits,
                                                            unitCost,
                                                            0.00M,
                                                            activitySlipInvoiceMappingRow.SlipPtr);
        }

        /// <summary>
        /// Records the migrated event id against the legacy row, only when that row has freight and
        /// an id was produced.
        /// </summary>
        protected void UpdateMigratedEventId(int? eventId, SaleAndPurchaseRow saleAndPurchase)
        {
            if (saleAndPurchase.HasFreight && eventId.HasValue)
            {
                _salesAndPurchasesTableAdapter.UpdateMigratedEventId(eventId, saleAndPurchase.RecordID, saleAndPurchase.RecordID);
            }
        }

        /// <summary>
        /// Delegates to MigrateStepHelpers, which inserts the term on this task's connection and
        /// returns the new row id.
        /// </summary>
        protected int InsertTermsRow(TermsAutoInsertDataSet.TermRow termsRow)
        {
            return MigrateStepHelpers.InsertTermsRow(termsRow, SqlDbConnection);
        }

        /// <summary>
        /// Creates the tax information adapter on first use, bound to the task's connection;
        /// Dispose releases it only if it was created.
        /// </summary>
        protected IEnumerable<TaxInformationRow> GetTaxInformationByEventRecordId(int saleAndPurchaseId)
        {
            if (_taxInformationTableAdapter == null)
            {
                _taxInformationTableAdapter = new TaxInformationTableAdapter {Connection = SqlDbConnection};
            }

            return _taxInformationTableAdapter.GetDataBySaleAndPurchaseID(saleAndPurchaseId).AsEnumerable();
        }

        /// <summary>
        /// Runs a query into a new DataSet that the caller owns; the adapter and command are
        /// disposed, and the shared connection stays as it is.
        /// </summary>
        protected DataSet GetData(System.Data.SqlServerCe.SqlCeConnection connection, string query)
        {
            var ds = new DataSet();

            using (var da = new System.Data.SqlServerCe.SqlCeDataAdapter())
            {
                using (var cmd = new System.Data.SqlServerCe.SqlCeCommand())
                {
                    cmd.CommandText = query;
                    cmd.Connection = connection;
                    da.SelectCommand = cmd;
                    da.Fill(ds);
                }
            }

            return ds;
        }

        /// <summary>
        /// Fills the caller's typed table in place; rows are added to whatever the table already
        /// holds.
        /// </summary>
        private static void GetData2(DataTable ds, System.Data.SqlServerCe.SqlCeConnection connection, string query)
        {
            using (var da = new System.Data.SqlServerCe.SqlCeDataAdapter())
            {
                using (var cmd = new System.Data.SqlServerCe.SqlCeCommand())
                {
                    cmd.CommandText = query;
                    cmd.Connection = connection;
                    da.SelectCommand = cmd;
                    da.Fill(ds);
                }
            }
        }

        /// <summary>
        /// Returns the currency of a tag, or null either when the tag is missing or when its
        /// currency is the local currency, so only truly foreign currencies yield an id.
        /// </summary>
        protected int? GetForeignCurrencyId(int tagId)
        {
            var query = string.Format("SELECT TOP(1) CurrencyRecordId FROM CurrencyTag WHERE RecordID = {0}", tagId);
            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);

            int? localCurrencyId = null;
            int? foundCurrencyId = value == null || DBNull.Value == value ? (int?)null : Convert.ToInt32(value);

            if (foundCurrencyId.HasValue)
            {
                localCurrencyId = UpgradeVersionLegacyToV1Helper.LocalCurrencyId;
                foundCurrencyId = (foundCurrencyId == localCurrencyId) ? null : foundCurrencyId;
            }

            return foundCurrencyId;
        }

        /// <summary>
        /// A missing tag or null rate gives 1, which treats the amounts as already local.
        /// </summary>
        protected decimal GetCurrencyExchangeRate(int tagId)
        {
            var query = string.Format("SELECT TOP(1) ExchangeRate FROM CurrencyTag WHERE RecordID = {0}", tagId);
            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (value == null || DBNull.Value == value) ? 1 : Convert.ToDecimal(value);
        }

        /// <summary>
        /// Finds a row that shares the set id and whose status is neither 0 nor 1; TOP(1) has no
        /// ordering, so with several matches any one may be returned.
        /// </summary>
        protected int? GetInvoiceOrBillFromOrderBySetId(int setId)
        {
            var query = string.Format("SELECT TOP(1) RecordID from SaleAndPurchase WHERE SetId = {0} AND Status NOT in (0, 1)", setId);
            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (value == null || DBNull.Value == value) ? (int?) null : Convert.ToInt32(value);
        }

        /// <summary>
        /// A missing card is treated as a customer and yields null; suppliers read
        /// SupplierBuyingDetails, employees read EmployeePayrollDetails, and any other card type
        /// yields null.
        /// </summary>
        protected decimal? GetCostPerHourFromCard(int cardId)
        {
            string query = string.Format("SELECT TOP(1) c.CardType FROM [Card] c WHERE c.RecordID = {0}", cardId);

            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            int cardType = (value == null || DBNull.Value == value) ? CUSTTYPE : Convert.ToInt16(value);

            if (CUSTTYPE == cardType)
            {
                return null;
            }

            switch (cardType)
            {
                case VENDTYPE:
                    query = string.Format("SELECT TOP(1) sbd.CostPerHour FROM [SupplierBuyingDetails] sbd WHERE sbd.SupplierId = {0}", cardId);
                    break;

                case EMPTYPE:
                    query = string.Format("SELECT TOP(1) epd.CostPerHour FROM [EmployeePayrollDetails] epd WHERE epd.EmployeeId = {0}", cardId);
                    break;

                default:
                    query = string.Empty;
                    break;
            }

            if (string.IsNullOrEmpty(query))
            {
                return null;
            }

            var result = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (result == null || DBNull.Value == result) ? (decimal?) null : Convert.ToDecimal(result);
        }

        /// <summary>
        /// Resolves the activity slip's provider card, then follows the same card-type rules as
        /// GetCostPerHourFromCard; a slip with no joined card returns null.
        /// </summary>
        protected decimal? GetCostPerHourFromActivitySlip(int activitySlipId)
        {
            string query = string.Format("SELECT c.RecordID, c.CardType FROM [Card] c " +
                                         "INNER JOIN [ActivitySlip] acts ON c.RecordID = acts.ProviderCardId " +
                                         "WHERE acts.RecordID = {0}", activitySlipId);

            var ds = GetData(SqlDbConnection, query);
            if (ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
            {
                return null;
            }

            // The casts unbox directly, so the RecordID and CardType columns must come back as
            // Int32 and Int16.
            var cardId = (int)ds.Tables[0].Rows[0][0];
            var cardType = (short)ds.Tables[0].Rows[0][1];

            if (CUSTTYPE == cardType)
            {
                return null;
            }

            switch (cardType)
            {
                case VENDTYPE:
                    query = string.Format("SELECT TOP(1) sbd.CostPerHour FROM [SupplierBuyingDetails] sbd WHERE sbd.SupplierId = {0}", cardId);
                    break;

                case EMPTYPE:
                    query = string.Format("SELECT TOP(1) epd.CostPerHour FROM [EmployeePayrollDetails] epd WHERE epd.EmployeeId = {0}", cardId);
                    break;

                default:
                    query = string.Empty;
                    break;
            }

            if (string.IsNullOrEmpty(query))
            {
                return null;
            }

            var result = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (result == null || DBNull.Value == result) ? (decimal?)null : Convert.ToDecimal(result);
        }

        /// <summary>
        /// Returns the activity-slip mapping rows for the given invoice or purchase pointer, in
        /// ascending RecordID order.
        /// </summary>
        protected IEnumerable<ActivitySlipInvoiceMappingDataSet.ActivitySlipInvoiceMappingRow> GetActivitySlipInvoiceMappingRowsByInvoiceId(int recordId)
        {
            const string sqlFormat = "SELECT * FROM ActivitySlipInvoiceMapping WHERE InvPurChqPtr = {0} ORDER BY RecordID ASC";
            var query = string.Format(sqlFormat, recordId);
            using (var results = new ActivitySlipInvoiceMappingDataSet.ActivitySlipInvoiceMappingDataTable())
            {
                GetData2(results, this.SqlDbConnection, query);
                return results.Rows.Cast<ActivitySlipInvoiceMappingDataSet.ActivitySlipInvoiceMappingRow>();
            }
        }

        /// <summary>
        /// This method gets the SaleAndPurchaseRow that is in the SaleAndPurchase table which is the equivalent to the BusinessEventRow
        /// </summary>
        /// <param name="cashId">Should be the CashTransaction.SetId of the record</param>
        /// <returns>SaleAndPurchase Row</returns>
        protected SaleAndPurchaseRow GetSaleAndPurchaseByCashId(int cashId)
        {
            // The cashId value is matched against SaleAndPurchase.RecordID; FirstOrDefault yields
            // null when no row has it.
            const string sqlFormat = "SELECT * FROM SaleAndPurchase WHERE RecordID = {0}";
            var query = string.Format(sqlFormat, cashId);
            using (var results = new SaleAndPurchaseDataSet.SaleAndPurchaseDataTable())
            {
                GetData2(results, this.SqlDbConnection, query);
                return results.FirstOrDefault();
            }
        }

        protected IEnumerable<SaleAndPurchaseLineRow> GetSaleAndPurchaseLineByParentId(int parentId)
        {
            // Returns all lines of a header, with no ordering clause.
            const string sqlFormat = "SELECT * FROM SaleAndPurchaseLine WHERE SaleAndPurchaseRecordId = {0}";
            var query = string.Format(sqlFormat, parentId);
            using (var results = new SalesAndPurchasesLineDataSet.SaleAndPurchaseLineDataTable())
            {
                GetData2(results, this.SqlDbConnection, query);
                return results.Rows.Cast<SaleAndPurchaseLineRow>();
            }
        }

        protected SaleAndPurchaseTextRow GetSalesAndPurchasesTextById(int id)
        {
            // Returns the text row with that id, or null when none exists.
            const string sqlFormat = "SELECT * FROM SaleAndPurchaseText WHERE RecordID = {0}";
            var query = string.Format(sqlFormat, id);
            using (var results = new SalesAndPurchasesTextDataSet.SaleAndPurchaseTextDataTable())
            {
                GetData2(results, this.SqlDbConnection, query);
                return results.FirstOrDefault();
            }
        }

        protected TermsAutoInsertDataSet.TermRow GetTermsTableRowById(int recordId)
        {
            // Indexing the filtered list throws ArgumentOutOfRangeException when no term has the
            // id.
            return Term.Where(t => t.RecordID == recordId).ToList()[0];
        }

        protected DateTime? GetDateForClosedInvoiceFromCash(int invoiceId)
        {
            // Returns the latest transaction date among the cash rows for this invoice whose entry
            // window is between 30 and 33, or null when there are none.
            var query = string.Format("SELECT TOP(1) TransDate FROM CashTransaction WHERE (InvoiceRecordId = {0}) AND (EntryWindow in (30,31,32,33)) ORDER BY TransDate DESC", invoiceId);
            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (value == null || DBNull.Value == value) ? (DateTime?) null : Convert.ToDateTime(value);
        }

        protected TaxCodeDataSet.TaxCodeRow GetTaxCodeRowById(int taxCodeId)
        {
            // The whole TaxCode table is loaded into the static cache on first call; later calls
            // search memory and return null for an unknown id.
            if (_taxCodes == null)
            {
                using (var ta = new TaxCodeDataSet.TaxCodeDataTable())
                {
                    HuxleySQLAccess.GetData2(ta, this.SqlDbConnection, "SELECT * FROM TaxCode");
                    _taxCodes = ta;
                }
            }

            return _taxCodes.FirstOrDefault(s => s.RecordID == taxCodeId);
        }

        /// <summary>
        /// Returns the tax code of a tax transaction, or null when the transaction is missing or
        /// has no code.
        /// </summary>
        protected int? GetTaxCodeIdFromTaxTransaction(int taxTransactionId)
        {
            var query = string.Format("SELECT TOP(1) TaxCodeId FROM TaxTransaction where RecordID={0}", taxTransactionId);
            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (value == null || DBNull.Value == value) ? (int?) null : Convert.ToInt32(value);
        }

        /// <summary>
        /// Sums one column over the transaction's components: Amount or AmountForeign when
        /// isInclusive, otherwise CalculatedTaxAmount or its foreign twin. With no components, SUM
        /// returns null and the result is 0.
        /// </summary>
        protected decimal GetTotalTaxFromTaxTransactionComponent(int taxTransactionId, bool isInclusive, bool isMultiCurrency)
        {
            var amountName = isMultiCurrency ? TaxCalculationColumn.AmountForeign.ToString() : TaxCalculationColumn.Amount.ToString();
            var totalTaxName = isMultiCurrency ? TaxTransactionComponentColumn.CalculatedTaxAmountForeign.ToString() : TaxTransactionComponentColumn.CalculatedTaxAmount.ToString();
            var calculationColumn = isInclusive ? amountName : totalTaxName;
            var query = string.Format("select SUM({1}) from TaxTransactionComponent where TaxTransactionId={0}", taxTransactionId, calculationColumn);
            var value = HuxleySQLAccess.ExecuteScalar(SqlDbConnection, query);
            return (value == null || DBNull.Value == value) ? (decimal)0.00
                : Convert.ToDecimal(value);
        }

        /// <summary>
        /// Rewrites the tax basis, and where needed the calculated tax, of each component of a tax
        /// transaction after the event line exists. It returns early for a null id, a transaction
        /// with no components, a missing or unknown tax code, or an input-type code.
        /// </summary>
        protected void UpdateTaxTransactionTaxBasis(int? taxTransactionId, decimal eventAmount, bool isInclusive, IEnumerable<TaxInformationRow> taxInformationRows, decimal quantity = 1)
        {
            if (taxTransactionId == null) return;

            var ttcRows = GetTaxComponentRowByTaxTransactionId(taxTransactionId.Value);

            // check transaction components
            if (!ttcRows.Any())
            {
                return;
            }

            // If version does not allow SST or GST type tax (can't see taxBasis)
            //  OR there are not SST or GST component(s) 
            //  OR UI was not collecting tax basis
            if (!CanUpdateTaxBasis())
            {
                foreach (var transactionComponentRow in ttcRows)
                {
                    var componentTaxCodeId = transactionComponentRow.TaxCodeId;
                    var taxInformationRow = taxInformationRows.Where(c => c.TaxCodeRecordId == componentTaxCodeId).FirstOrDefault();
                    if (taxInformationRow != null && taxInformationRow.Tif.GetBooleanFromBitFields(TaxCodeTifType.cTifTaxRateNotGuessable))
                    {
                        //All TTC needs the Calculated Amount.
                        var id = transactionComponentRow.RecordID;
                        // Stored rates are percentages, so a rate of 10 becomes 0.10 for the
                        // calculator, together with the component threshold.
                        var simpleTaxCalculator = new SimpleTaxCalculator((decimal)transactionComponentRow.Rate / 100, transactionComponentRow.Threshold);
                        var calculatedTaxAmount = simpleTaxCalculator.CalculateTax(transactionComponentRow.TaxBasisAmount);

                        using (var myCommand = new System.Data.SqlServerCe.SqlCeCommand())
                        {
                            myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(TaxTransactionComponentColumn.CalculatedTaxAmount.ToString(), calculatedTaxAmount));
                            myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("RecordID", id));
                            myCommand.CommandText = string.Format("UPDATE {0} SET {1} = @{1} WHERE RecordID = @RecordID",
                                TaxTransactionComponentColumn.Table,
                                TaxTransactionComponentColumn.CalculatedTaxAmount);
                            myCommand.Connection = SqlDbConnection;
                            myCommand.ExecuteNonQuery();
                        }
                    }
                }

                return;
            }

            var taxCodeId = GetTaxCodeIdFromTaxTransaction(taxTransactionId.Value);
            if (taxCodeId == null) return;

            var taxCodeRow = GetTaxCodeRowById(taxCodeId.Value);
            if (taxCodeRow == null || taxCodeRow.TaxCodeType == (int)SSTType.cSSTTypeInput) return;

            // The basis defaults to the event amount and is recomputed only for tax-inclusive
            // lines.
            var taxBasisAmount = eventAmount;
            var taxBasisAmountMulti = 0.00M;

            // For an output-type code, the consolidated amount is added back to the inclusive line
            // amount, and the tax-exclusive basis is then derived from that total and the
            // quantity.
            if (taxCodeRow.TaxCodeType == (int)SSTType.cSSTTypeOutput && isInclusive)
            {
                var amountInclusive = eventAmount + GetConsolidatedAmount(taxTransactionId.Value);
                taxBasisAmount = GetTaxExclusiveAmount(taxCodeId.Value, amountInclusive, quantity, true, taxInformationRows);
            }
            else if ((taxCodeRow.TaxCodeType != (int)SSTType.cSSTTypeGST) && isInclusive)
            {
                var isReverseCalculated = GetTaxRateWithSign(taxCodeRow) < 0;
                var taxAmount = GetTotalTaxFromTaxTransactionComponent(taxTransactionId.Value, true, _isMulticurrency);
                taxAmount = isReverseCalculated ? -taxAmount : taxAmount;
                var amountInclusive = eventAmount + taxAmount;
                taxBasisAmount = GetTaxExclusiveAmount(taxCodeId.Value, amountInclusive, quantity, true, taxInformationRows);
            }
            // In multicurrency events the basis is foreign, and the local basis is basis × rate
            // rounded to 2 places: 100 at 0.75 gives 75.00.
            if (_isMulticurrency)
            {
                taxBasisAmountMulti = Decimal.Round(taxBasisAmount*_exchangeRate, 2, MidpointRounding.AwayFromZero);
            }

            foreach (var transactionComponentRow in ttcRows)
            {
                var componentTaxCodeId = transactionComponentRow.TaxCodeId;
                var taxInformationRow = taxInformationRows.Where(c => c.TaxCodeRecordId == componentTaxCodeId).FirstOrDefault();
                // Components with a non-guessable rate also get a recalculated tax from the new
                // basis; the others get only their two basis columns updated.
                var isTaxBasisActive = taxInformationRow != null && taxInformationRow.Tif.GetBooleanFromBitFields(TaxCodeTifType.cTifTaxRateNotGuessable);

                var id = transactionComponentRow.RecordID;
                if (isTaxBasisActive)
                {
                    var simpleTaxCalculator = new SimpleTaxCalculator((decimal)transactionComponentRow.Rate / 100, transactionComponentRow.Threshold);
                    var calculatedTaxAmount = simpleTaxCalculator.CalculateTax(taxBasisAmount);
                    using (var myCommand = new System.Data.SqlServerCe.SqlCeCommand())
                    {
                        // The foreign column receives the basis only for multicurrency events and
                        // is zero otherwise; the local column receives the converted or the plain
                        // basis accordingly.
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(TaxTransactionComponentColumn.TaxBasisAmountForeign.ToString(), _isMulticurrency ? taxBasisAmount : 0M));
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(TaxTransactionComponentColumn.TaxBasisAmount.ToString(), _isMulticurrency ? taxBasisAmountMulti : taxBasisAmount));
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(TaxTransactionComponentColumn.CalculatedTaxAmount.ToString(), calculatedTaxAmount));
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("RecordID", id));
                        var query = new System.Text.StringBuilder();
                        query.Append("UPDATE ");
                        query.Append(TaxTransactionComponentColumn.Table);
                        query.Append(" SET ");
                        query.Append(TaxTransactionComponentColumn.TaxBasisAmount);
                        query.Append(" = @");
                        query.Append(TaxTransactionComponentColumn.TaxBasisAmount);
                        query.Append(", ");
                        query.Append(TaxTransactionComponentColumn.TaxBasisAmountForeign);
                        query.Append(" = @");
                        query.Append(TaxTransactionComponentColumn.TaxBasisAmountForeign);
                        query.Append(", ");
                        query.Append(TaxTransactionComponentColumn.CalculatedTaxAmount);
                        query.Append(" = @");
                        query.Append(TaxTransactionComponentColumn.CalculatedTaxAmount);
                        query.Append(" WHERE RecordID = @RecordID");
                        myCommand.CommandText = query.ToString();
                        myCommand.Connection = SqlDbConnection;
                        myCommand.ExecuteScalar();
                    }
                }
                else
                {
                    var query = new System.Text.StringBuilder();
                    query.Append("UPDATE ");
                    query.Append(TaxTransactionComponentColumn.Table);
                    query.Append(" SET ");
                    query.Append(TaxTransactionComponentColumn.TaxBasisAmount);
                    query.Append(" = @");
                    query.Append(TaxTransactionComponentColumn.TaxBasisAmount);
                    query.Append(", ");
                    query.Append(TaxTransactionComponentColumn.TaxBasisAmountForeign);
                    query.Append(" = @");
                    query.Append(TaxTransactionComponentColumn.TaxBasisAmountForeign);
                    query.Append(" WHERE RecordID = @RecordID");
                    using (var myCommand = new System.Data.SqlServerCe.SqlCeCommand())
                    {
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(TaxTransactionComponentColumn.TaxBasisAmountForeign.ToString(), _isMulticurrency ? taxBasisAmount : 0M));
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter(TaxTransactionComponentColumn.TaxBasisAmount.ToString(), _isMulticurrency ? taxBasisAmountMulti : taxBasisAmount));
                        myCommand.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("RecordID", id));
                        myCommand.CommandText = query.ToString();
                        myCommand.Connection = SqlDbConnection;
                        myCommand.ExecuteScalar();
                    }
                }
            }
        }

        /// <summary>
        /// Matches a cash line to one of its card's pending financial charges and returns that
        /// charge's first-line record id, or null when the line has no card, the card has no
        /// charges or nothing matches.
        /// </summary>
        protected int? GetValidNextSetIdCashRecordId(CashTransactionRow cashLine)
        {
            if (cashLine.IsCardRecordIdNull()) return null;

            var cadRecordId = cashLine.CardRecordId;
            var isPrefixAmountMinus = cashLine.Cf.GetBooleanFromBitFields(CashTransactionCfType.cIsCreditBalance);
            var isForeignCurrency = !cashLine.IsCurrencyTagRecordIdNull();
            var setId = cashLine.SetId;

            // The amount to match is signed by the credit balance bit and taken in foreign
            // currency when the line has a currency tag.
            var lineChargeAmount = isForeignCurrency
                                       ? ((isPrefixAmountMinus) ? -cashLine.AmountForeign : cashLine.AmountForeign)
                                       : ((isPrefixAmountMinus) ? -cashLine.Amount : cashLine.Amount);
            // Payment and pay-receipt journals both count as payment; any other journal counts as
            // receipt.
            var lineSourceJournal = (cashLine.SourceJournal == ((int)premierTransactionJournalType.cJournalTypePayment) || cashLine.SourceJournal == ((int)premierTransactionJournalType.cJournalTypePayReceipt)) ? (int)premierTransactionJournalType.cJournalTypePayment : (int)premierTransactionJournalType.cJournalTypeReceipt;

            List<FinancialChargeDetail> financialCharges;
            if (!UpgradeVersionLegacyToV1Helper.FinancialChargedList.TryGetValue(cadRecordId, out financialCharges))
            {
                return null;
            }

            var matchedFinancialCharge = financialCharges.Where(i => (isForeignCurrency ? i.AmountForeign : i.Amount) == lineChargeAmount &&
                                                 i.SourceJournal == lineSourceJournal).ToList();

            int? taxStatementRecordId = null;

            if (matchedFinancialCharge.Count == 1)
            {
                taxStatementRecordId = matchedFinancialCharge.First().RecordIdLine0;
            }
            else if (matchedFinancialCharge.Count > 1)
            {
                var linesOnTheSameFinancialChargeDate = matchedFinancialCharge.Where(i => i.Date == cashLine.TransDate).ToList();

                if (linesOnTheSameFinancialChargeDate.Count == 1)
                {
                    taxStatementRecordId = linesOnTheSameFinancialChargeDate.First().RecordIdLine0;
                }
                else if (linesOnTheSameFinancialChargeDate.Count > 1)
                {
                    taxStatementRecordId = linesOnTheSameFinancialChargeDate.OrderBy(o => Math.Abs(setId - o.SetId)).First().RecordIdLine0;
                }
                else
                {
                    taxStatementRecordId = matchedFinancialCharge.OrderBy(o => Math.Abs(setId - o.SetId)).First().RecordIdLine0;
                }
            }

            if (taxStatementRecordId != null)
            {
                // The chosen charge is removed from the shared list, together with any other
                // entries that have the same first-line id, so no later cash line can claim it.
                financialCharges.RemoveAll(i => (i.RecordIdLine0 == taxStatementRecordId.Value));
            }

            return taxStatementRecordId;
        }

        /// <summary>
        /// The decision rests on the status alone.
        /// </summary>
        protected static bool CanMigrateSaleAndPurchaseType(PremierSaleAndPurchaseStatusType status, PremierSaleAndPurchaseLayoutType invType)
        {
            return CanMigrateSalePurchaseStatus(status);
        }

        protected static bool IsTimebillingLayoutType(PremierSaleAndPurchaseLayoutType layoutType)
        {
            return layoutType == PremierSaleAndPurchaseLayoutType.TimeBilling;
        }

        /// <summary>
        /// Only open, approved, closed and proposed rows are migrated; every other status returns
        /// false.
        /// </summary>
        private static bool CanMigrateSalePurchaseStatus(PremierSaleAndPurchaseStatusType statusType)
        {
            switch (statusType)
            {
                case PremierSaleAndPurchaseStatusType.cPSTOpen:
                case PremierSaleAndPurchaseStatusType.cPSTApproved:
                case PremierSaleAndPurchaseStatusType.cPSTClosed:
                case PremierSaleAndPurchaseStatusType.cPSTProposed:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Releases the base resources first, then the adapters this class owns; the tax
        /// information adapter is disposed only if it was ever created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _salesAndPurchasesTableAdapter.Dispose();
                _salesAndPurchasesLineTableAdapter.Dispose();
                _saleAndPurchaseTextTableAdapter.Dispose();
                _eventPropertyTableAdapter.Dispose();
                _activitySlipTransactionTableAdapter.Dispose();
                _activitySlipTransactionLineTableAdapter.Dispose();
                if (_taxInformationTableAdapter != null) _taxInformationTableAdapter.Dispose();
            }
        }
        #endregion
    }
}
