#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BankingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyTagDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventFinancialLineJobAllocationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventLineDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventTimeAllocationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EventPropertyDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentDetailDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PayLiabilityDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeSheetEntryTransactionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeSheetEntryTransactionLineDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.EntityDataSet;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;

#endregion

using CashTransactionDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionDataSet;
using CurrencyTagDataSet = VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyTagDataSet;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Holds per-run and per-set state, so one instance processes sets one after another; the table
    /// adapters, handles and the SqlCeConnection are shared by every set migrated. Tax transaction
    /// work, exchange-rate setup, currency tag and tax code lookups, and SqlDbConnection come from
    /// the base migration task, since they are called here without being declared.
    /// </summary>
    public class CashBusinessEventMigrationTask : BaseEventTaxTransactionMigrationTask
    {
        #region Private Members

        #region Table Adapters

        /// <summary>
        /// Only used to load the Term table into _termsTableHandle in InitialiseTask;
        /// financial-charge headers look up a card's terms record in that loaded copy.
        /// </summary>
        private readonly TermTableAdapter _termTableAdapter;

        /// <summary>
        /// Not readonly because the protected MigrateEvent and MigratePayrollEvent replace it with
        /// a fresh adapter bound to SqlDbConnection before each header insert; Dispose releases
        /// whichever instance is current.
        /// </summary>
        private BusinessEventTableAdapter _businessEventTableAdaptor;
        /// <summary>
        /// Replaced with a fresh adapter in the protected MigrateEvent before line rows are saved,
        /// in the same way as the header adapter.
        /// </summary>
        private BusinessEventLineTableAdapter _businessEventLineTableAdaptor;
        /// <summary>
        /// Writes one key/value row per property through Insert, with the value in the column that
        /// matches the property type (int, bool or datetime), as used by MigrateEventProperty and
        /// for the migrated-foreign-journal flag.
        /// </summary>
        private readonly EventPropertyTableAdapter _eventPropertyTableAdapter;
        /// <summary>
        /// InsertNewRow on this adapter stores the payment method and bank fields of a header line
        /// and returns the id that MigrateBusinessEvent stores as PaymentDetailsId.
        /// </summary>
        private readonly PaymentDetailsTableAdapter _paymentDetailTableAdapter;
        /// <summary>
        /// Its first table mapping gives _employeePayEventLineTableName, and MigratePayrollEvent
        /// swaps in a fresh instance before saving payroll lines.
        /// </summary>
        private EmployeePaymentEventLineTableAdapter _empPrEventLineTableAdapter;
        /// <summary>
        /// Inserts rows that tie a saved payroll event to timesheet entries or activity entries
        /// with hours paid; see InsertEmployeePaymentEventTimeAllocation.
        /// </summary>
        private readonly EmployeePaymentEventTimeAllocationTableAdapter _employeePaymentEventTimeAllocationTableAdapter;
        /// <summary>
        /// Inserts the timesheet transaction header that InsertTimeSheetEntryTransaction links to a
        /// pay-employee event.
        /// </summary>
        private readonly TimeSheetEntryTransactionTableAdapter _timeSheetEntryTransactionTableAdapter;
        /// <summary>
        /// Inserts one line per timesheet entry under a timesheet transaction header.
        /// </summary>
        private readonly TimeSheetEntryTransactionLineTableAdapter _timeSheetEntryTransactionLineTableAdapter;
        /// <summary>
        /// Saves the PayLiabilityDetails rows built in the protected MigrateEvent for
        /// pay-with-liability events.
        /// </summary>
        private readonly PayLiabilityDetailsTableAdapter _payLiabilityDetailsTableAdapter;
        /// <summary>
        /// Inserts job allocations for payroll lines, one per job returned for the cash line.
        /// </summary>
        private readonly EmployeePaymentEventFinancialLineJobAllocationTableAdapter _empPrEventLineJobAllocationTableAdapter;
        /// <summary>
        /// Loads BankingDetails into _bankingDetailsTableHandle during InitialiseTask.
        /// </summary>
        private readonly BankingDetailsTableAdapter _bankingDetailsTableAdapter;
        #endregion

        #region Private Variables

        /// <summary>
        /// Static, so every instance shares it; MigrateEvent refreshes it from the company
        /// default-account map before each set because the static predicate IsElectonricTransaction
        /// cannot reach instance state. Null makes that predicate use -1, which turns the account
        /// test off.
        /// </summary>
        private static int? _electronicPaymentsAcctId;
        /// <summary>
        /// Static for the same reason as the electronic payments id: IsDepositTransaction compares
        /// each line's account to it, with null treated as -1 so no account matches.
        /// </summary>
        private static int? _undepositedFundsAcctId;       
        /// <summary>
        /// Set while a pay-employee header is built: cleared first, then given the header line's
        /// RecordID when that line carries a bank detail record. MigratePayrollEvent reads it after
        /// saving to move allocation rows and banking text onto the new event id.
        /// </summary>
        private static int? _prEventAllocId;
        /// <summary>
        /// True while the current set is a two-line financial charge as decided by
        /// IsFinancialChargeLine; it changes event and line types, the default-credit rule, signs,
        /// account swapping and the created-by window. MigratePurgedSaleOrPurchase forces it to
        /// false.
        /// </summary>
        private bool _isFinancialChargeLine;
        /// <summary>
        /// Set per set by IsCurrentEarningsTransaction; MigrateBusinessEvent marks a header
        /// IsSystem only when this is true and the memo mentions an end-of-year adjustment.
        /// </summary>
        private bool _hasCurrentEarnings;
        private static int? _lateChargesSalesAcctId;
        /// <summary>
        /// Purchase-side counterpart of the late-charges sales account, used when a bill purge date
        /// exists.
        /// </summary>
        private static int? _lateChargesPurchasesAcctId;
        /// <summary>
        /// Chosen from the superfile in the constructor; only UnitedStates and Canada fill Text01
        /// to Text03 from memo fields.
        /// </summary>
        private readonly ComplianceRegion _complianceRegion;              
        /// <summary>
        /// Kept from InitialiseTask for the raw queries and commands; the adapters re-created
        /// during saves use SqlDbConnection from the base task instead.
        /// </summary>
        private SqlCeConnection _sqlConnection;
        /// <summary>
        /// Created in InitialiseTask, so the NotNull mark holds only after that call; MigrateEvent
        /// asks it whether all components of a multi-currency payment were migrated.
        /// </summary>
        [NotNull]
        private CashTransactionTaskHelper _cashTransactionTaskHelper;
        /// <summary>
        /// Assigned at the start of each set, before the header is built, so the Any-based helpers
        /// (electronic, deposit, timesheet) and InsertTimeSheetEntryTransaction inspect the lines
        /// of the set now being migrated and not the previous one.
        /// </summary>
        private IEnumerable<CashTransactionDataSet.CashTransactionRow> _cashTransactionSet;

        /// <summary>
        /// Company property names; each value is a comma-separated list of event ids, kept under
        /// 255 characters by MigrateEvent.
        /// </summary>
        private const string PEP_SELECTEDROWS = "PEP.SelectedRows";
        private const string PBD_SELECTEDROWS = "PBD.SelectedRows";

        #region Table Handle                


        /// <summary>
        /// Each handle holds a data table loaded in InitialiseTask; new rows are created from that
        /// table and added to it before the adapter saves them, since a data row can only be added
        /// to the table that created it. Dispose releases the handles.
        /// </summary>
        private readonly DisposableHandle<BusinessEventAutoInsertDataSet.BusinessEventDataTable> _businessEventTableHandle =
                            new DisposableHandle<BusinessEventAutoInsertDataSet.BusinessEventDataTable>();
        /// <summary>
        /// Source and container for new event line rows, including pay liability lines.
        /// </summary>
        private readonly DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable> _businessEventLineTableHandle =
                            new DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable>();
        /// <summary>
        /// Searched by FindByRecordID when a financial-charge header copies a card's terms.
        /// </summary>
        private readonly DisposableHandle<TermsAutoInsertDataSet.TermDataTable> _termsTableHandle =
                            new DisposableHandle<TermsAutoInsertDataSet.TermDataTable>();
        /// <summary>
        /// Source and container for payroll line rows saved by MigratePayrollEvent.
        /// </summary>
        private readonly DisposableHandle<EmployeePaymentEventLineDataSet.EmployeePaymentEventLineDataTable> _empPrEventLineTableHandle =
                            new DisposableHandle<EmployeePaymentEventLineDataSet.EmployeePaymentEventLineDataTable>();
        /// <summary>
        /// Source and container for the PayLiabilityDetails rows that pair liability lines with
        /// paid payroll lines.
        /// </summary>
        private readonly DisposableHandle<PayLiabilityDetailsDataSet.PayLiabilityDetailsDataTable> _payLiabilityDetTableHandle =
                            new DisposableHandle<PayLiabilityDetailsDataSet.PayLiabilityDetailsDataTable>();
        #endregion

        //Temporary Id used for migrated empPrId to empPrEvent
        private static Dictionary<int, int> _employeePaymentLineIdEventIdMap;    

        /// <summary>
        /// Per-instance copy of the current PEP value; empty means the next id starts a new
        /// property row (insert), otherwise ids are appended and the row is updated. The PBD cache
        /// works the same way for deposit ids. Both are cleared in InitialiseTask.
        /// </summary>
        private string _companyPropertyPEPCache = string.Empty;
        private string _companyPropertyPBDCache = string.Empty;
        /// <summary>
        /// Name of the payroll line table, taken from the adapter's mapping; used to switch
        /// identity insert on and to refresh the identity when payroll lines are saved with their
        /// own RecordID values.
        /// </summary>
        private readonly string _employeePayEventLineTableName = string.Empty;
        /// <summary>
        /// Holds the BankingDetails rows loaded at initialisation.
        /// </summary>
        private readonly DisposableHandle<BankingDetailsDataSet.BankingDetailsDataTable> _bankingDetailsTableHandle =
                                                            new DisposableHandle<BankingDetailsDataSet.BankingDetailsDataTable>();
        #endregion

        #endregion

        /// <summary>
        /// Creates every adapter without a connection, so InitialiseTask must run before any
        /// migration; the superfile is read only for its compliance region.
        /// </summary>
        public CashBusinessEventMigrationTask(ISuperFile superfile)
        {
            _businessEventTableAdaptor = new BusinessEventTableAdapter();
            _businessEventLineTableAdaptor = new BusinessEventLineTableAdapter();
            _eventPropertyTableAdapter = new EventPropertyTableAdapter();
            _paymentDetailTableAdapter = new PaymentDetailsTableAdapter();
            _termTableAdapter = new TermTableAdapter();
            _empPrEventLineTableAdapter = new EmployeePaymentEventLineTableAdapter();
            _employeePaymentEventTimeAllocationTableAdapter = new EmployeePaymentEventTimeAllocationTableAdapter();
            _timeSheetEntryTransactionTableAdapter = new TimeSheetEntryTransactionTableAdapter();
            _timeSheetEntryTransactionLineTableAdapter = new TimeSheetEntryTransactionLineTableAdapter();
            _payLiabilityDetailsTableAdapter = new PayLiabilityDetailsTableAdapter();
            _empPrEventLineJobAllocationTableAdapter = new EmployeePaymentEventFinancialLineJobAllocationTableAdapter();
            _bankingDetailsTableAdapter = new BankingDetailsTableAdapter();
            // Relies on the generated adapter having a mapping at index 0; its DataSetTable name
            // becomes the table name used with identity insert.
            _employeePayEventLineTableName = _empPrEventLineTableAdapter.Adapter.TableMappings[0].DataSetTable;
            // The file's numeric region value is cast straight to the enum; regions other than
            // UnitedStates and Canada leave Text01 to Text03 unset on headers.
            _complianceRegion = (ComplianceRegion) superfile.FileVersion.ComplianceRegion;
        }


        /// <summary>
        /// Must run once before MigrateEvent. Order matters: the connection is stored before
        /// base.InitialiseTask, the adapters get the connection before their GetData calls, and the
        /// helper is built last with the stored connection.
        /// </summary>
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            _sqlConnection = dbConnection;
            base.InitialiseTask(dbConnection);

            _businessEventTableAdaptor.Connection = dbConnection;
            _businessEventLineTableAdaptor.Connection = dbConnection;
            _eventPropertyTableAdapter.Connection = dbConnection;
            _paymentDetailTableAdapter.Connection = dbConnection;
            _termTableAdapter.Connection = dbConnection;
            _empPrEventLineTableAdapter.Connection = dbConnection;
            _employeePaymentEventTimeAllocationTableAdapter.Connection = dbConnection;
            _timeSheetEntryTransactionTableAdapter.Connection = dbConnection;
            _timeSheetEntryTransactionLineTableAdapter.Connection = dbConnection;
            _payLiabilityDetailsTableAdapter.Connection = dbConnection;
            _empPrEventLineJobAllocationTableAdapter.Connection = dbConnection;
            _bankingDetailsTableAdapter.Connection = dbConnection;

            // GetData loads the whole table into memory; the business event and line tables then
            // act as row factories and containers for new rows, and the terms table is searched in
            // memory.
            _businessEventTableHandle.Attach(_businessEventTableAdaptor.GetData());
            _businessEventLineTableHandle.Attach(_businessEventLineTableAdaptor.GetData());
            _termsTableHandle.Attach(_termTableAdapter.GetData());
            _empPrEventLineTableHandle.Attach(_empPrEventLineTableAdapter.GetData());
            _payLiabilityDetTableHandle.Attach(_payLiabilityDetailsTableAdapter.GetData());
            _bankingDetailsTableHandle.Attach(_bankingDetailsTableAdapter.GetData());

            // The map is static, so initialising any instance replaces the map every instance
            // reads; payroll line ids recorded before this call are no longer found.
            _employeePaymentLineIdEventIdMap = new Dictionary<int, int>();

            // Cleared so the first selected-row id of this run inserts a new company property row.
            _companyPropertyPEPCache = string.Empty;
            _companyPropertyPBDCache = string.Empty;

            // Built here because the helper needs the open connection; MigrateEvent later calls
            // AreAllComponentsMigrated on it.
            _cashTransactionTaskHelper = new CashTransactionTaskHelper(_sqlConnection);
        }

        #region Entitlement
        /// <summary>
        /// Backing field for the lazy cache below; null until first use and reset to null in
        /// Dispose.
        /// </summary>
        private Dictionary<int, List<int>> _employeeEntitlementCategory;

        /// <summary>
        /// Maps employee id to the payroll category ids on that employee's payroll detail lines of
        /// Type 5, loaded with one query on first access and reused afterwards. Rows (7,12), (7,15)
        /// and (9,12) give {7: [12,15], 9: [12]}. Both columns are cast directly to int, so a null
        /// value would throw InvalidCastException.
        /// </summary>
        private Dictionary<int, List<int>> EmployeeEntitlementCategory
        {
            get
            {
                if (_employeeEntitlementCategory == null)
                {
                    var dataset = HuxleySQLAccess.GetData(_sqlConnection, "SELECT EPD.EmployeeId,EPDL.PayrollCategoryId FROM EmployeePayrollDetailsLine EPDL INNER JOIN EmployeePayrollDetails EPD ON EPDL.EmployeePayrollDetailsId=EPD.RecordId AND EPDL.Type=5");

                    // Rows are grouped by employee id (column 0) and each group keeps its category
                    // ids (column 1) in the order the query returned them.
                    _employeeEntitlementCategory = dataset.Tables[0]
                        .Select().GroupBy(r => (int) r[0])
                        .ToDictionary(r => r.Key,
                            r => r.Select(l => (int) l[1]).ToList());
                }

                return _employeeEntitlementCategory;
            }
        }
        #endregion

        private BusinessEventAutoInsertDataSet.BusinessEventRow MigrateBusinessEvent
            (CashTransactionDataSet.CashTransactionRow transactionLine,
                int? paymentDetailId, [CanBeNull] CashTransactionDataSet.CashTransactionRow transactionSecondLine)
        {
            // The mapper gives the base event type from the entry window; ReassignedEventType may
            // still change it before it is written.
            var windowOwner = (PremierWindowOwner) transactionLine.EntryWindow;
            var rowType = BusinessEventTypeMapper.GetHuxleyEventType(windowOwner);
            var businessEvent = _businessEventTableHandle.Target.NewBusinessEventRow();

            // For financial charges this turns the type into a memo type and fills applied and
            // allocated amounts on the row, so it must run before the type is stored.
            ReassignedEventType(transactionLine, ref rowType, ref businessEvent); 
            
            businessEvent.Type = (int)rowType;
            businessEvent.DateOccurred = transactionLine.TransDate;
            businessEvent.CachedLastPaymentDate = transactionLine.TransDate;
            // The period-13 flag comes from a bit of the packed Cf field, like the other flags
            // read below.
            businessEvent.DateOccurredIs13Period = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.Period13Message);
            businessEvent.Description = transactionLine.IdNumber;
            businessEvent.IsExcludedFromReportablePayments = false;
            businessEvent.Address = string.Empty;

            // Foreign caches start at 0 so events without a foreign tag, and journal headers,
            // store zero instead of null.
            businessEvent.CachedAmountForeign = 0;
            businessEvent.CachedTaxAmountForeign = 0;

            // Becomes true only when the tag resolves to a currency tag row; a missing tag row
            // leaves the event in local currency.
            var hasTaxExcCurrency = false;
            if (!transactionLine.IsCurrencyTagRecordIdNull())
            {
                var currencyTag = GetForeignCurrencyTag(transactionLine.CurrencyTagRecordId);
                if (currencyTag != null)
                {
                    var currencyInfo = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper(currencyTag.CurrencyRecordId);

                    businessEvent.ForeignCurrencyId = currencyInfo.Id;
                    businessEvent.ForeignCurrencyCode = currencyInfo.Code;
                    hasTaxExcCurrency = true;

                    var exchangerate = (decimal)currencyTag.ExchangeRate;
                    // Rejects a zero or negative rate by throwing HuxleyUpgraderException before
                    // the rate is used as a divisor below.
                    if (exchangerate <= 0)
                        throw new HuxleyUpgraderException(ExceptionCodes.BusinessEventCurrencyExchangeRateInvalid, "Transaction: " + transactionLine.RecordID + ". Exchange Rate must be greater than zero.");

                    // The stored rate is the inverse of the tag rate, rounded to 8 places: a tag
                    // rate of 0.75 gives 1/0.75 = 1.33333333. Foreign amounts are later divided by
                    // it, so 100 foreign becomes 100 / 1.33333333 = 75.00 local, the same as 100 ×
                    // 0.75.
                    businessEvent.CurrencyExchangeRate = Decimal.Round(1 / exchangerate, 8, MidpointRounding.AwayFromZero);
                    // Passes the tag rate as entered, not the inverted value stored on the row.
                    SetMultiCurrencyInfo(true, exchangerate);
                }
            }

            // The credited bit flips the sign of header amounts a second time below and decides
            // the sign of pay-employee amounts.
            var isCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.IsCredited);
            // Journal headers skip this block, so they keep no account and no local cached
            // amounts, only the zeroed foreign caches.
            if (!IsGeneralJournal(windowOwner))
            {
                if (!transactionLine.IsAccountRecordIdNull())
                {
                    businessEvent.AccountId = transactionLine.AccountRecordId;
                }

                businessEvent.CachedAmount = transactionLine.Amount;
                // Two independent sign flips: once for default-credit windows and once for the
                // credited bit. An Invoice line of 110 becomes -110, or 110 again when the
                // credited bit is also set.
                businessEvent.CachedAmount = IsDefaultCredit(transactionLine) ? -businessEvent.CachedAmount : businessEvent.CachedAmount;
                businessEvent.CachedAmount = isCredit ? -businessEvent.CachedAmount : businessEvent.CachedAmount;

                if (hasTaxExcCurrency)
                {
                    // The foreign amount follows the same two flips as the local amount.
                    businessEvent.CachedAmountForeign = transactionLine.AmountForeign;
                    businessEvent.CachedAmountForeign = IsDefaultCredit(transactionLine) ? -businessEvent.CachedAmountForeign : businessEvent.CachedAmountForeign;
                    businessEvent.CachedAmountForeign = isCredit ? -businessEvent.CachedAmountForeign : businessEvent.CachedAmountForeign;
                }

                var cachedTaxAmount = GetTaxInformationByEventRecordId(transactionLine.RecordID).Sum(taxInformation => taxInformation.TaxTotal);
                cachedTaxAmount = IsDefaultCredit(transactionLine) ? -cachedTaxAmount : cachedTaxAmount;

                if (hasTaxExcCurrency)
                {                
                    // With a foreign tag the tax rows are taken as foreign figures. Example:
                    // AmountForeign 110, tax 10 and stored rate 1.33333333 give net foreign 100,
                    // local tax 10 / 1.33333333 = 7.50 and local net 100 / 1.33333333 = 75.00,
                    // each rounded to 2 places away from zero.
                    businessEvent.CachedTaxAmountForeign = cachedTaxAmount;
                    //Remove the CachedTaxAmountForeign since we can't match header with line currency.
                    businessEvent.CachedAmountForeign = businessEvent.CachedAmountForeign - cachedTaxAmount;
                    businessEvent.CachedTaxAmount = Decimal.Round(cachedTaxAmount / businessEvent.CurrencyExchangeRate, 2, MidpointRounding.AwayFromZero);
                    businessEvent.CachedAmount = Math.Round(businessEvent.CachedAmountForeign / businessEvent.CurrencyExchangeRate, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Local-only events store the tax separately and keep CachedAmount net of it:
                    // 110 with tax 10 leaves 100.
                    businessEvent.CachedTaxAmount = cachedTaxAmount;
                    businessEvent.CachedAmount = businessEvent.CachedAmount - cachedTaxAmount;
                }
            }

            if (!transactionLine.IsMemoRecordIdNull())
            {
                // Memo 1 becomes the memo and memo 2 the address; pay-employee events later split
                // the payee name off that address.
                businessEvent.Memo = MemoData.GetMemo1(transactionLine.MemoRecordId);
                businessEvent.Address = MemoData.GetMemo2(transactionLine.MemoRecordId);
                // Only the two listed regions fill the text fields; for UnitedStates only Text01
                // gets a memo value.
                switch (_complianceRegion)
                {
                    case ComplianceRegion.UnitedStates:
                        businessEvent.Text01 = MemoData.GetMemo13(transactionLine.MemoRecordId);
                        businessEvent.Text02 = string.Empty; //No migrate Hard coded Label on view
                        businessEvent.Text03 = string.Empty; //No migrate Hard coded Label on view
                         break;

                    case ComplianceRegion.Canada:
                        businessEvent.Text01 = MemoData.GetMemo14(transactionLine.MemoRecordId);
                        businessEvent.Text02 = MemoData.GetMemo15(transactionLine.MemoRecordId);
                        businessEvent.Text03 = MemoData.GetMemo16(transactionLine.MemoRecordId);
                        break;
                }
            }
            if (!transactionLine.IsCardRecordIdNull())
            {
                businessEvent.CardId = transactionLine.CardRecordId;
            }
            else if (transactionSecondLine != null && !transactionSecondLine.IsCardRecordIdNull() && (windowOwner != PremierWindowOwner.Visa))
            {
                businessEvent.CardId = transactionSecondLine.CardRecordId;
            }

            //Set printed status
            businessEvent.DeliveryAction = (int) DeliveryAction.None;
            businessEvent.DeliveryIntention = (int) DeliveryType.None;

            // Remit statuses below Remitted are shifted up by one into DeliveryIntention, so
            // status 0 becomes 1; a remitted or later status keeps the None set above.
            if (transactionLine.RemitStatus < (int) PremierRemitStatusType.Remitted)
            {
                businessEvent.DeliveryIntention = transactionLine.RemitStatus + 1;
            }

            // ReSharper disable once PossibleNullReferenceException
            if (rowType == HuxleyEventType.BankDeposit && windowOwner != PremierWindowOwner.GeneralJournal)
            {
                // Bank deposits from any window other than the general journal never keep a
                // delivery intention, even if the remit status set one.
                businessEvent.DeliveryAction = (int) DeliveryAction.None;
                businessEvent.DeliveryIntention = (int) DeliveryType.None;
            }            

            //Set cheque printed flags for sales and payments
            businessEvent.ChequeAlreadyPrinted = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.ChequeAlreadyPrinted);

            //Set catgory id if applicable
            var categoryId = GetCategoryIdForCashId(transactionLine.RecordID);
            // The category id comes from a lookup by the line-0 record id; without one CategoryId
            // stays null.
            if (categoryId.HasValue)
            {
                businessEvent.CategoryId = categoryId.Value;
            }

            // Payment-style types get zero allocated and applied amounts so those columns are not
            // left null; the other types keep whatever ReassignedEventType set.
            if (SetAllocationAmountNotNull((HuxleyEventType)businessEvent.Type))
            {
                businessEvent.AllocatedAmount = 0;
                businessEvent.AllocatedAmountForeign = 0;
                businessEvent.AppliedAmount = 0;
                businessEvent.AppliedAmountForeign = 0;
            }

            if (paymentDetailId.HasValue)
            {
                businessEvent.PaymentDetailsId = paymentDetailId.Value;
            }


            // Starts editable; the bank, electronic, deposit, period and source-window rules below
            // can clear it, while the pay-employee rules further down assign it outright.
            businessEvent.IsEditable = true;

            //Set bank stmt details for payments/settle
            if (windowOwner == PremierWindowOwner.BankENTRY || windowOwner == PremierWindowOwner.BankEDIT)
            {
                // Bank entry and edit events are locked, never electronically processed, and carry
                // no deposited state.
                businessEvent.IsElectronicallyProcessed = false;
                businessEvent.IsEditable = false;
                businessEvent.SetIsDepositedNull();
            }
            else if (IsPaymentType((HuxleyEventType)businessEvent.Type) && HasElectronicLine())
            {
                // Payment types with any electronic line take their processed state from the set:
                // true when an electronic or Visa line has reached Processed.
                businessEvent.IsElectronicallyProcessed = IsEventElectronicallyProcessed();
                // The expression equals IsEditable && !IsElectronicallyProcessed: a processed
                // event becomes read-only, an unprocessed one keeps its current value.
                businessEvent.IsEditable = (!businessEvent.IsElectronicallyProcessed || !businessEvent.IsEditable) &&
                                           businessEvent.IsEditable;
                businessEvent.SetIsDepositedNull();
            }

            //Set bank stmt details for bank deposit
            if (windowOwner == PremierWindowOwner.BankDeposit)
            {
                // Bank deposit events start undeposited and locked, with no electronic state.
                businessEvent.IsDeposited = false;
                businessEvent.IsEditable = false;
                businessEvent.SetIsElectronicallyProcessedNull();
            }
            else if (HasDepositLine())
            {
                // Deposited when any deposit line in the set has reached Processed; a deposited
                // event becomes read-only through the same expression as above.
                businessEvent.IsDeposited = IsEventDeposited();
                businessEvent.IsEditable = (!businessEvent.IsDeposited || !businessEvent.IsEditable) &&
                                           businessEvent.IsEditable;
            }

            //Check if 13th Period transaction
            if (businessEvent.DateOccurred.CompareTo(CurrentFinancialBeginDate) < 0)
            {
                // Events dated before the current financial year's begin date are locked.
                businessEvent.IsEditable = false;
            }

            //Set credit terms from card for financial charge
            if (_isFinancialChargeLine)
            {
                // Invoice and credit financial-charge windows use the customer's selling terms;
                // the others use the supplier's buying terms.
                var isCustomer = (PremierWindowOwner.Invoice == windowOwner || PremierWindowOwner.CreditFC == windowOwner);
                if (!businessEvent.IsCardIdNull())
                {
                    var termsId = GetCardTermsId(businessEvent.CardId, isCustomer);
                    if (termsId.HasValue)
                    {
                        // Inserts a Terms row built from the card's terms record found in the
                        // loaded table and links its new id; no terms on the card leaves TermsId
                        // unset.
                        businessEvent.TermsId = InsertTermsRow(GetTermsTableRowById(termsId.Value));
                    }
                }
            }

            businessEvent.ReceiptPrinted = false;
            // Read once here; only its IsBasic flag matters below.
            var product = UpgradeVersionLegacyToV1Helper.PremierProductCode;

            if (businessEvent.Type == (int)HuxleyEventType.SaleReceipt || businessEvent.Type == (int)HuxleyEventType.PaymentReceived)
            {
                // On the basic product every sale receipt or received payment counts as printed;
                // otherwise the cheque-printed bit decides.
                businessEvent.ReceiptPrinted = product.IsBasic
                                        || DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.ChequeAlreadyPrinted);
            }

            if (rowType == HuxleyEventType.ReceivePayment || rowType == HuxleyEventType.ReceiveMoney)
            {
                // A printed receipt for received money or payments needs no further delivery, so
                // both delivery fields return to None.
                if (businessEvent.ReceiptPrinted)
                {
                    businessEvent.DeliveryAction = (int) DeliveryAction.None;
                    businessEvent.DeliveryIntention = (int) DeliveryType.None;
                }
            }
            
            if (businessEvent.IsEditable)
            {
                // An event with no source window ends read-only; one already locked is not
                // reopened here.
                businessEvent.IsEditable = transactionLine.SourceWindow != (short) PremierWindowOwner.None;
            }

            // Deletable mirrors editable at this point; the transfer and pay-employee rules below
            // may change both.
            businessEvent.IsDeletable = businessEvent.IsEditable;

            if( ((int)HuxleyEventType.ReceiveMoney == businessEvent.Type || (int)HuxleyEventType.ReceivePayment == businessEvent.Type) )
            {
                // Received money and payments are transfers only when the memo, compared in upper
                // case, is exactly the deposits-transfer text; such events are locked and
                // undeletable.
                businessEvent.IsTransfer = false;
                if (!businessEvent.IsMemoNull() &&
                    businessEvent.Memo.ToUpper().Equals("TRANSFER FROM DEPOSITS"))
                {
                    businessEvent.IsTransfer = true;
                    businessEvent.IsEditable = false;
                    businessEvent.IsDeletable = false;
                }
            }

            // Outside bank entry and edit, a deposit status past Unmatched marks received payments
            // and received money as electronically processed.
            if (windowOwner != PremierWindowOwner.BankENTRY && windowOwner != PremierWindowOwner.BankEDIT &&
                transactionLine.DepositStatus > (int) PremierDepositStatusType.Unmatched)
            {
                if (businessEvent.Type == (int) HuxleyEventType.PaymentReceived ||
                    businessEvent.Type == (int) HuxleyEventType.ReceiveMoney)
                {
                    businessEvent.IsElectronicallyProcessed = true;
                }
            }

            if (businessEvent.Type == (int) HuxleyEventType.Deposit)
            {
                // Deposits count as deposited only at exactly the Matched status; higher statuses
                // give false.
                businessEvent.IsDeposited = (transactionLine.DepositStatus == (int) PremierDepositStatusType.Matched);
            }

            // Names default to empty and are filled only for pay-employee events with a card.
            businessEvent.CardFirstName = String.Empty;
            businessEvent.CardLastName = String.Empty;
            businessEvent.CardCompanyName = String.Empty;

            //Employee payment section
            if ((businessEvent.Type == (int) HuxleyEventType.PayEmployeeAppOnly) ||
                (businessEvent.Type == (int)HuxleyEventType.PayEmployeeWithPayLiability) ||
                (businessEvent.Type == (int)HuxleyEventType.PayEmployeeAndPayLiability))                
            {
                // Pay-only and pay-and-liability events replace the net amount with the raw line
                // amount, negated unless credited: 500 uncredited gives -500. Pay-with-liability
                // events keep 500 as is.
                if ((businessEvent.Type == (int) HuxleyEventType.PayEmployeeAppOnly)||(businessEvent.Type == (int)HuxleyEventType.PayEmployeeAndPayLiability))
                {
                    businessEvent.CachedAmount = (isCredit) ? transactionLine.Amount : (((decimal) -1*transactionLine.Amount));
                }
                else
                {
                    businessEvent.CachedAmount = transactionLine.Amount;
                }
                businessEvent.IsTransfer = false;
                //Check for dates
                if ((int) HuxleyEventType.PayEmployeeWithPayLiability != businessEvent.Type)
                {
                    if (!transactionLine.IsPayStartDateNull())
                    {
                        businessEvent.PayPeriodStart = transactionLine.PayStartDate;
                    }

                    if (!transactionLine.IsThePayDateNull())
                    {
                        businessEvent.PayPeriodEnd = transactionLine.ThePayDate;
                    }
                }

                businessEvent.PayPeriodCount = (int)transactionLine.PayFrequency;
                // The payment method comes from a packed bit field of Cf rather than from a
                // column.
                businessEvent.EmployeePaymentMethod = DataConversionUtility.GetIntFromBitFields(transactionLine.Cf, 20, 2);

                //Correct hard coded value - Allocated Amount
                if (businessEvent.IsAllocatedAmountNull())
                {
                    // These pay types are not covered by SetAllocationAmountNotNull, so when
                    // earlier steps left the fields null they get this constant instead.
                    businessEvent.AllocatedAmount = new decimal(-0.1);
                }
                if (businessEvent.IsAllocatedAmountForeignNull())
                {
                    businessEvent.AllocatedAmountForeign = new decimal(-0.1);
                }

                if( (int) HuxleyEventType.PayEmployeeAppOnly == businessEvent.Type)
                {
                    // A timesheet transaction is created only when some line of the current set
                    // has timesheet entries in the helper map; its id links the event to those
                    // entries.
                    if (HasTimeSheetEntryTransaction())
                    {
                        //insert or update TimeSheetEntryTransaction
                        var memo = businessEvent.IsMemoNull() ? string.Empty : businessEvent.Memo;
                        businessEvent.TimeSheetEntryTransactionId = InsertTimeSheetEntryTransaction(memo, businessEvent.DateOccurred);
                    }
                    // Only pay-only events store the number of pay periods.
                    businessEvent.NumberOfPayPeriods = transactionLine.NumPayPeriods;                
                }
                else if ((int)HuxleyEventType.PayEmployeeWithPayLiability == businessEvent.Type)
                {
                    businessEvent.IsElectronicallyProcessed = transactionLine.DepositStatus >= (int)PremierDepositStatusType.Matched;
                    businessEvent.IsEditable = !businessEvent.IsElectronicallyProcessed;
                    businessEvent.IsDeletable = businessEvent.IsEditable;
                }
                if (!businessEvent.IsCardIdNull())
                {
                    // When an address exists, its first line is the payee name and is removed from
                    // the address. The name is split at its first space: 'First Last\r\nStreet'
                    // gives first name 'First', last name 'Last' and address 'Street'; 'First
                    // Middle Last' gives last name 'Middle Last'. A name with no space, or only a
                    // leading space, goes to the company name.
                    if (businessEvent.Address != string.Empty)
                    {
                        var lines = businessEvent.Address.Split('\n'); //newline char

                        if (lines.Count() > 0)
                        {
                            var nameLine = lines[0].TrimEnd('\r');
                            int iLastSpace = nameLine.IndexOf(' ');

                            if (iLastSpace > 0)
                            {
                                businessEvent.CardFirstName = nameLine.Substring(0, iLastSpace);
                                businessEvent.CardLastName = nameLine.Substring(iLastSpace + 1);
                            }
                            else
                            {
                                businessEvent.CardCompanyName = nameLine;
                            }

                            int iFirstReturn = businessEvent.Address.IndexOf('\n');

                            // An address without a newline, or starting with one, is cleared after
                            // the name is taken.
                            if ((iFirstReturn > 0) && (iFirstReturn < businessEvent.Address.Length))
                            {
                                businessEvent.Address = businessEvent.Address.Remove(0, iFirstReturn + 1);
                            }
                            else
                            {
                                businessEvent.Address = string.Empty;
                            }
                        }
                    }
                    else //Load address from the card.
                    {
                        // With no address, names come from the card row: individuals give Name2 as
                        // first name and Name as last name, others Name as company; a missing card
                        // leaves all names empty.
                        var cardRow = GetCardRowFromId(businessEvent.CardId);
                        if (cardRow != null)
                        {
                            if (cardRow.IsIndividual)
                            {
                                businessEvent.CardFirstName = cardRow.Name2;
                                businessEvent.CardLastName = cardRow.Name;
                            }
                            else
                            {
                                businessEvent.CardCompanyName = cardRow.Name;
                            }
                        }
                    }                    
                }

                //Payment method (Cheque.Other/Electonic/EFT)
                //Set leave Id type flag
                _prEventAllocId = null;
                if (!transactionLine.IsBankDetailEmployeeAppPayRecordIdNull())
                {
                    _prEventAllocId = transactionLine.RecordID;
                }
            }

            //Employee paid liabilities
            if (PremierWindowOwner.PayEmployee == windowOwner)
            {
                // Pay-employee entries are locked and undeletable once any of their liability
                // lines (line number above 0) in the same set has reached Processed; otherwise
                // both flags become true, overriding earlier rules.
                businessEvent.IsEditable = businessEvent.IsDeletable = !IsPayEmployeeAnyLiabilityPaidBySetId(transactionLine.SetId);
            }
           
            var memo1 = (!businessEvent.IsMemoNull())? businessEvent.Memo.Trim().ToUpper() : string.Empty;
            // IsSystem needs both: the trimmed, upper-cased memo contains the end-of-year text,
            // and the set was judged a current-earnings transaction.
            businessEvent.IsSystem = memo1.Contains("END OF YEAR ADJUSTMENT") && _hasCurrentEarnings;

            return businessEvent;
        }

        /// <summary>
        /// True for the seven payment-style types whose allocated and applied amounts must start at
        /// zero.
        /// </summary>
        protected bool SetAllocationAmountNotNull(HuxleyEventType eventType)
        {
            return eventType == HuxleyEventType.NonTradePayment || eventType == HuxleyEventType.PaymentReceived ||
                eventType == HuxleyEventType.ReceivePayment || eventType == HuxleyEventType.ReceiveMoney ||
                eventType == HuxleyEventType.InvoicePayment || eventType == HuxleyEventType.Refund ||
                eventType == HuxleyEventType.RefundPayment;
        }

        // ReSharper disable once InconsistentNaming
        protected bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // Only sets whose first line passes the base window check and comes from one of the
            // fourteen listed windows are migrated by MigrateEvent; a null line gives false.
            // Invoice, Bill, CreditFC and DebitFC windows are not listed here.
            if (transactionLine != null && CanMigrateEntryWindow(transactionLine.EntryWindow))
            {
                var manager = (PremierWindowOwner)transactionLine.EntryWindow;
                return manager == PremierWindowOwner.TradePayment
                       || manager == PremierWindowOwner.NonTradePayment
                       || manager == PremierWindowOwner.BankDeposit
                       || manager == PremierWindowOwner.BankENTRY
                       || manager == PremierWindowOwner.Transfer
                       || manager == PremierWindowOwner.GeneralJournal
                       || manager == PremierWindowOwner.Refund
                       || manager == PremierWindowOwner.RefundPayment
                       || manager == PremierWindowOwner.ReceiveMoney
                       || manager == PremierWindowOwner.ReceivePayment
                       || manager == PremierWindowOwner.PayEmployee
                       || manager == PremierWindowOwner.QSPayEmployee
                       || manager == PremierWindowOwner.Visa
                       || manager == PremierWindowOwner.BankExpense;
            }
            return false;
        }

        protected bool IsPurgedSaleOrPurchase(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // A set counts as a purged sale or purchase when its first line passes the base window
            // check, comes from the Invoice or Bill window and has no InvoiceRecordId; such sets
            // get a header only.
            if (transactionLine != null && CanMigrateEntryWindow(transactionLine.EntryWindow))
            {
                var manager = (PremierWindowOwner)transactionLine.EntryWindow;
                if (manager == PremierWindowOwner.Invoice || manager == PremierWindowOwner.Bill)
                {
                    if (transactionLine.IsInvoiceRecordIdNull())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected bool IsDefaultCredit(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // Default-credit windows are Invoice, Visa, Bill, PayEmployee and QSPayEmployee, plus
            // the financial-charge combinations below. While _isFinancialChargeLine is true,
            // DebitFC and Bill return false early, so a Bill line is then not default credit. A
            // null line gives false.
            if (transactionLine != null)
            {
                var eType = (PremierWindowOwner) transactionLine.EntryWindow;
                var source = (PremierSourceJournal) transactionLine.SourceJournal;
                // Financial-charge credit: CreditFC with a debit finance-charge journal, DebitFC
                // with a bill finance-charge journal, or CreditFC or SalesReceipt while the set is
                // a financial charge.
                bool financialChargeCredit =
                    (((eType == PremierWindowOwner.CreditFC) && (source == PremierSourceJournal.DebitFinCharge))
                    || ((eType == PremierWindowOwner.DebitFC) && (source == PremierSourceJournal.BillFinCharge))
                    || (((eType == PremierWindowOwner.CreditFC) || (eType == PremierWindowOwner.SalesReceipt)) && _isFinancialChargeLine));

                if (_isFinancialChargeLine)
                {
                    if ((eType == PremierWindowOwner.DebitFC) || (eType == PremierWindowOwner.Bill))
                    {
                        return false;
                    }
                }

                return (eType == PremierWindowOwner.Invoice ||
                        eType == PremierWindowOwner.Visa || 
                        eType == PremierWindowOwner.Bill ||
                        eType == PremierWindowOwner.PayEmployee ||
                        eType == PremierWindowOwner.QSPayEmployee ||
                        financialChargeCredit);
            }
            return false;
        }        

        protected int? GetForeignCurrencyId(int tagId)
        {
            // Reads the currency of a tag and returns null when the tag has none or when it is the
            // local currency, so only foreign currencies yield an id. With local currency 1, a tag
            // on currency 1 gives null and one on currency 4 gives 4.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                String.Format("SELECT TOP(1) CurrencyRecordId FROM CurrencyTag WHERE RecordID = {0}", tagId));

            int? id = (obj == null || DBNull.Value == obj) ? (int?) null : Convert.ToInt32(obj);
            if (id != null)
            {
                id = UpgradeVersionLegacyToV1Helper.LocalCurrencyId != id ? id : null;
            }
            return id;
        }

        protected decimal GetCurrencyExchangeRate(int tagId)
        {
            // Falls back to a rate of 1 when the tag or its rate is missing, which leaves amounts
            // unchanged when multiplied.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                String.Format("SELECT TOP(1) ExchangeRate FROM CurrencyTag WHERE RecordID = {0}", tagId));

            if (obj == null || DBNull.Value == obj)
            {
                return 1;
            }
            return Convert.ToDecimal(obj);
        }

        protected PremierWindowOwner? GetCashTransactionEntryWindow(int recordId)
        {
            // Entry window of any cash row by record id; null when the row or value is missing.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                                                    string.Format(
                                                        "SELECT TOP(1) EntryWindow FROM CashTransaction WHERE RecordID = {0}",
                                                        recordId));
            return (obj == null || DBNull.Value == obj) ? (PremierWindowOwner?)null : (PremierWindowOwner)Convert.ToInt32(obj);
        }

        protected int? GetCashTransactionLineZeroId(int lineId)
        {
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                                                    string.Format(
                                                        "SELECT TOP(1) RecordID FROM CashTransaction WHERE SetID in (SELECT SetID FROM CashTransaction WHERE RecordID = {0})AND LineNumber = 0",
                                                        lineId));
            return (obj == null || DBNull.Value == obj) ? (int?)null : Convert.ToInt32(obj);
        }

        protected PremierSourceJournal? GetCashTransactionSourceJournal(int recordId)
        {
            // Source journal of a cash row; null when missing.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                String.Format("SELECT SourceJournal FROM CashTransaction WHERE RecordID = {0}", recordId));

            return (obj == null || DBNull.Value == obj) ? (PremierSourceJournal?) null : (PremierSourceJournal)Convert.ToInt32(obj);
        }

        protected bool IsPayEmployeeAnyLiabilityPaidBySetId(int payEmployeeSetId)
        {
            // Counts liability lines (line number above 0) of the pay-employee set whose deposit
            // status has reached Processed; any count above zero means some liability is paid.
            var query = string.Format("SELECT COUNT(*) FROM CashTransaction WHERE EntryWindow = {0} AND LineNumber > 0 AND DepositStatus >= {1} AND SetId = {2}", (int)PremierWindowOwner.PayEmployee, (int)PremierDepositStatusType.Processed, payEmployeeSetId);
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection, query);

            return (obj != null && DBNull.Value != obj) && Convert.ToInt32(obj) > 0;
        }

        protected int? GetCashTransactionInvoiceRecordId(int recordId)
        {
            // InvoiceRecordId of a cash row, or null when the row or value is missing.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                String.Format("SELECT InvoiceRecordId FROM CashTransaction WHERE RecordID = {0}", recordId));

            return (obj == null || DBNull.Value == obj) ? (int?)null : Convert.ToInt32(obj);
        }

        /// <summary>
        /// Builds one event line from a cash line without saving it, returning null for transfer
        /// and Visa-assign lines. With a tax code it also creates the tax transaction, rebuilds the
        /// line amount from its components and updates the components' tax basis. bankDepositLine
        /// is the row at the same position in a parallel deposit set. For negative tax lines it
        /// changes Amount and InclusiveAmount on the cash row itself, and later readers of that
        /// row, such as the journal migration in MigrateEvent, see the changed values.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow MigrateBusinessEventLine
            (BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent, CashTransactionDataSet.CashTransactionRow transactionLine, CashTransactionDataSet.CashTransactionRow bankDepositLine, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var isBankTransferLine = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.TransferLine);
            var isVisaAssignAmountLine = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.VisaAssignAmountLine);
            // Transfer and Visa-assign lines produce no event line here; MigrateEvent skips null
            // results.
            if (isBankTransferLine || isVisaAssignAmountLine)
            {
                // Ignoring Bank Transfer and Visa assign amount lines, will use surplus event line
                return null;
            }

            var businessEventLine = _businessEventLineTableHandle.Target.NewBusinessEventLineRow();
            var eventLineType = BusinessEventTypeMapper.GetHuxleyCashEventLineType(transactionLine);

            // Financial charges and payroll lines may get a different line type than the mapper
            // gives.
            ReassignedEventLineType(transactionLine, ref eventLineType);  

            // While PEAP will use PayrollSubCategory this should be optional as it has no meaning for general payments
            // ReSharper disable PossibleNullReferenceException
            businessEventLine.Type = (int)eventLineType;
            if (!transactionLine.IsAccountRecordIdNull())
            {
                businessEventLine.AccountId = transactionLine.AccountRecordId;
            }

            if (!transactionLine.IsJobRecordIdNull())
            {
                businessEventLine.JobId = transactionLine.JobRecordId;
            }

            if (!transactionLine.IsLineMemoRecordIdNull())
            {
                businessEventLine.Description = MemoData.GetMemo1(transactionLine.LineMemoRecordId);
            }

            var hasExchangeTax = false;
            decimal exchangeRate = 1;
            if (!transactionLine.IsCurrencyTagRecordIdNull())
            {
                var currencyTag = GetForeignCurrencyTag(transactionLine.CurrencyTagRecordId);
                if (currencyTag != null)
                {
                    // Unlike the header, lines keep the tag rate as entered and multiply by it:
                    // 100 foreign at 0.75 gives 75.00 local.
                    exchangeRate = (decimal)currencyTag.ExchangeRate;
                    if (exchangeRate <= 0)
                        throw new HuxleyUpgraderException(ExceptionCodes.BusinessEventCurrencyExchangeRateInvalid, "Transaction: " + transactionLine.RecordID + ". Exchange Rate must be greater than zero.");

                    hasExchangeTax = true;
                }
            }


            // The inclusive bit also serves as the credit flag for tax lines and decides the sign
            // flips of other lines below.
            var isInclusiveLine = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.IsTaxInclusive);
            var hasTaxTransaction = false;
            var hasEventAmount = false;
            // Without a foreign tag the F-suffixed variables hold local amounts, so later code
            // that only touches them still works on local values.
            var eventAmount = transactionLine.Amount;
            var inclusiveAmount = transactionLine.InclusiveAmount;                
            var eventFAmount = (hasExchangeTax)? transactionLine.AmountForeign : transactionLine.Amount;
            var inclusiveFAmount = (hasExchangeTax)? transactionLine.InclusiveAmountForeign : transactionLine.InclusiveAmount;
            // -1 stands for no tax code; the later checks for type numbers 0, 1, 2 and 4 never
            // match it.
            short taxCodeType = -1; //inclusive unless otherwise specified
            var isGeneralJournal = IsGeneralJournal((PremierWindowOwner) transactionLine.EntryWindow);
            var isDefaultCredit = IsDefaultCredit(transactionLine);
            var isUnclaimedTax = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.UnclaimedTax);
            var negativeTax = false;
            if (!transactionLine.IsTaxCodeRecordIdNull())
            {
                taxCodeType = (short)GetTaxCodeType(transactionLine.TaxCodeRecordId);
                // The collected/purchase choice comes from the first TaxInformation row's report
                // type. The next line makes isTaxInclusive, for journals, the inclusive bit
                // flipped on default-credit windows, and otherwise the inclusive bit XOR the
                // collected flag: a sale line without the inclusive bit gives true.
                var isCollectedTax = (!GetBasReportType(taxInformationRows).IsPurchaseReport());
                // Determines if the inclusiveness of the amount should be interpreted as tax inclusive or not.
                var isTaxInclusive = isGeneralJournal ? !(isDefaultCredit ? isInclusiveLine : !isInclusiveLine) : (isInclusiveLine ? !isCollectedTax : isCollectedTax);
                // Tax lines and ordinary lines interpret each tax code type differently; both
                // branches then share the tax transaction step.
                if (businessEventLine.Type == (int) HuxleyEventLineType.TaxLine)
                {
                    switch (taxCodeType)
                    {
                        //No migration of tax line type none (3)
                        case (int) TaxCodeType.Basis:
                            // Basis tax lines keep the inclusive amount as the line amount.
                            hasEventAmount = true;
                            break;

                        case (int)TaxCodeType.InputTaxed:
                            // For a non-journal line isTaxInclusive starts as collected XOR
                            // inclusive bit and is flipped exactly when that is true, so it ends
                            // false in every case; journal lines may keep true. The foreign amount
                            // becomes tax exclusive and the local one is re-derived with the tag
                            // rate.
                            hasTaxTransaction = true;

                            if (isCollectedTax && !isInclusiveLine || (!isCollectedTax && isInclusiveLine))
                            {
                                isTaxInclusive = !isTaxInclusive;
                            }

                            //change to exclusive amount on tax line
                            eventFAmount = GetTaxExclusiveAmount(transactionLine.TaxCodeRecordId, inclusiveFAmount, 1);

                            if (hasExchangeTax)
                            {
                                eventAmount = Decimal.Round(eventFAmount * exchangeRate, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        // Same flip as the input-taxed case, without changing any amount.
                        case (int) TaxCodeType.EquipmentAssessment:
                            //Only inc flag if not in matching account ledger.
                            if ((isCollectedTax && !isInclusiveLine) || (!isCollectedTax && isInclusiveLine))
                            {
                                isTaxInclusive = !isTaxInclusive;
                            }
                            break;

                        // isTaxInclusive survives only on purchase-side or inclusive lines; a
                        // collected line without the inclusive bit gets false. Amounts turn tax
                        // exclusive as for input-taxed codes.
                        case (int) TaxCodeType.GSTAndFBT:
                            hasTaxTransaction = true;
                            //Only inc flag if not in matching account ledger.
                            isTaxInclusive = ((!isCollectedTax || isInclusiveLine) && isTaxInclusive);

                            eventFAmount = GetTaxExclusiveAmount(transactionLine.TaxCodeRecordId, inclusiveFAmount, 1);
                            if (hasExchangeTax)
                            {
                                eventAmount = Decimal.Round(eventFAmount * exchangeRate, 2, MidpointRounding.AwayFromZero);
                            }
                            break;

                        case (int)TaxCodeType.kInputTaxedInJob:
                            // Inclusive lines flip isTaxInclusive; the others keep it.
                            isTaxInclusive = (isInclusiveLine) ? !isTaxInclusive : isTaxInclusive;
                            break;

                        // Same flip rule as input-taxed and equipment codes, with amounts
                        // unchanged.
                        case (int) TaxCodeType.Conservation:
                        case (int) TaxCodeType.Recovery:
                            if ((isCollectedTax && !isInclusiveLine) || (!isCollectedTax && isInclusiveLine))
                            {
                                isTaxInclusive = !isTaxInclusive;
                            }
                            break;

                        case (int)TaxCodeType.None:
                            // migration not required
                            break;
                    }

                    // Note: Tax lines should never have a -ve value after upgrade. Fix old incorrect upgrades to positive.
                    // Fix V1R1.v1 upgrade
                    if (transactionLine.InclusiveAmount < 0 && !isInclusiveLine && !negativeTax)
                    {
                        // A negative inclusive amount on a tax line without the inclusive bit is
                        // handled as a reversed sign: both flags flip once. For None and Basis
                        // codes only the working amounts are negated (local ones too with a
                        // currency), so -10 becomes 10; for other codes the cash row's own amounts
                        // are negated, and the block near the end of the method may negate them
                        // again depending on the type number.
                        negativeTax = true;
                        isTaxInclusive = !isTaxInclusive;
                        isInclusiveLine = !isInclusiveLine;

                        if (taxCodeType == (int) TaxCodeType.None || taxCodeType == (int) TaxCodeType.Basis)
                        {
                            eventFAmount = eventFAmount * -1;
                            inclusiveFAmount = inclusiveFAmount* -1;

                            if (hasExchangeTax)
                            {
                                eventAmount = -eventAmount;
                                inclusiveAmount = -inclusiveAmount;
                            }
                        }
                        else
                        {
                            transactionLine.InclusiveAmount = transactionLine.InclusiveAmount * -1;
                            transactionLine.Amount = transactionLine.Amount * -1;

                            if (hasExchangeTax)
                            {
                                transactionLine.InclusiveAmountForeign = transactionLine.InclusiveAmountForeign * -1;
                                transactionLine.AmountForeign = transactionLine.AmountForeign * -1;
                            }
                        }

                    }//end if negative tax amount = -ve
                }
                else
                {
                    switch (taxCodeType)
                    {
                        case (int) TaxCodeType.InputTaxed:
                        case (int) TaxCodeType.EquipmentAssessment:
                        
                        case (int) TaxCodeType.kInputTaxedInJob:
                        case (int) TaxCodeType.Conservation:
                        case (int) TaxCodeType.Recovery:
                        case (int) TaxCodeType.None:
                            // For these codes on ordinary lines an inclusive reading negates the
                            // amounts and then the flag is flipped: 100 with isTaxInclusive true
                            // becomes -100 with the flag false, while false leaves 100 and sets
                            // the flag true.
                            eventFAmount = (isTaxInclusive) ? -eventFAmount : eventFAmount;
                            inclusiveFAmount = (isTaxInclusive) ? -inclusiveFAmount : inclusiveFAmount;

                            if (hasExchangeTax)
                            {
                                eventAmount = (isTaxInclusive) ? -eventAmount : eventAmount;
                                inclusiveAmount = (isTaxInclusive) ? -inclusiveAmount : inclusiveAmount;
                            }
                            //flip flag
                            isTaxInclusive = !isTaxInclusive;
                            break;

                        case (int) TaxCodeType.Basis:
                            hasEventAmount = true;
                            // Basis and GST-and-FBT codes take the inclusive bit, flipped for
                            // default-credit windows; Basis also keeps the inclusive amount as the
                            // line amount.
                            isTaxInclusive = (isDefaultCredit) ? !isInclusiveLine : isInclusiveLine;
                            break;
                        case (int) TaxCodeType.GSTAndFBT:
                            isTaxInclusive = (isDefaultCredit) ? !isInclusiveLine : isInclusiveLine;
                            break;
                        case (int)TaxCodeType.IncludedIn:
                            hasTaxTransaction = true;
                            // Included-in and extra codes compute an exclusive amount for the tax
                            // transaction, but because hasEventAmount is also set the line amount
                            // below still takes the inclusive figure.
                            eventFAmount = GetTaxExclusiveAmount(transactionLine.TaxCodeRecordId, inclusiveFAmount, 1);
                            if (hasExchangeTax)
                            {
                                eventAmount = Decimal.Round(eventFAmount * exchangeRate, 2, MidpointRounding.AwayFromZero);
                            }

                            hasEventAmount = true;
                            break;
                        case (int)TaxCodeType.Extra:
                            hasTaxTransaction = true;
                            eventFAmount = GetTaxExclusiveAmount(transactionLine.TaxCodeRecordId, inclusiveFAmount, 1);
                            if (hasExchangeTax)
                            {
                                eventAmount = Decimal.Round(eventFAmount * exchangeRate, 2, MidpointRounding.AwayFromZero);
                            }
                            hasEventAmount = true;
                            break;
                    }
                }

                // Base-task currency and credit state is set right before MigrateTaxTransaction
                // runs; the inclusive bit passed may have been flipped by the negative-tax
                // handling.
                SetMultiCurrencyInfo(hasExchangeTax, exchangeRate);
                SetIsCredit(isInclusiveLine);

                //Migrate taxtransaction, get id
                var taxTransactionId = MigrateTaxTransaction(businessEvent.DateOccurred,
                    transactionLine.TaxCodeRecordId,
                    taxInformationRows,
                    isTaxCollected,
                    eventFAmount,
                    inclusiveFAmount,
                    isTaxInclusive,
                    isGeneralJournal,
                    isUnclaimedTax,
                    transactionLine.RecordID);

                // With a tax transaction saved, the working amount is rebuilt from its component
                // totals: for type 4 with the inclusive bit or type 2 with isTaxInclusive, a
                // non-journal line adds the components and a journal line subtracts them; every
                // other case subtracts. Non-journal inclusive 100 with components of 10 gives 110,
                // otherwise 90. The local amount is then re-derived with the tag rate.
                if (taxTransactionId != null)
                {
                    businessEventLine.TaxTransactionId = taxTransactionId.Value;
                    //Change transaction line amount back to inclusive amount
                    if ((4 == taxCodeType & isInclusiveLine) || (2 == taxCodeType & isTaxInclusive))
                    {
                        if (!isGeneralJournal)
                        {
                            eventFAmount = inclusiveFAmount + GetTotalTaxFromTaxTransactionComponent(taxTransactionId.Value, true, hasExchangeTax);
                        }
                        else
                        {
                            eventFAmount = inclusiveFAmount - GetTotalTaxFromTaxTransactionComponent(taxTransactionId.Value, true, hasExchangeTax);
                        }
                    }
                    else // Take basis amount when inclusive is not specified.
                    {
                        //TaxBasisAmount or Exclusive amount inc all taxes
                        eventFAmount = inclusiveFAmount - GetTotalTaxFromTaxTransactionComponent(taxTransactionId.Value, true, hasExchangeTax);
                    }

                    //Recalculate main tax code amount
                    if (hasExchangeTax)
                        eventAmount = Decimal.Round(eventFAmount * exchangeRate, 2, MidpointRounding.AwayFromZero);
                }
            }

            //Set amount on event line now that tax migration is done.
            if (hasExchangeTax)
            {
                // Final amount: a set hasEventAmount takes the inclusive figure; otherwise a tax
                // transaction without the negative handling takes the rebuilt amount; otherwise
                // the cash row's amount, possibly already negated above.
                businessEventLine.AmountForeign = hasEventAmount ?
                        inclusiveFAmount : ((hasTaxTransaction && !negativeTax)) ? eventFAmount : transactionLine.AmountForeign;
                businessEventLine.Amount = hasEventAmount ?
                        inclusiveAmount : ((hasTaxTransaction && !negativeTax)) ? eventAmount : transactionLine.Amount;
            }
            else
            {
                // Local-only lines also take the rebuilt amount for type 0 codes with a tax
                // transaction, even after the negative handling.
                businessEventLine.Amount = hasEventAmount ?
                        inclusiveFAmount : 
                            ((hasTaxTransaction && !negativeTax) || (0 == taxCodeType & hasTaxTransaction)) ? eventFAmount : transactionLine.Amount;
            }

            if(eventLineType==HuxleyEventLineType.TaxLine)
            {
                // Tax lines record credit through IsCredit and keep their amount's sign.
                businessEventLine.IsCredit = isInclusiveLine;
            }
            else
            {
                // Other lines carry sign instead: negated unless the window is default credit,
                // then negated again when the inclusive bit is set. A 50 line on a non-trade
                // payment becomes -50, on a bill stays 50, and a set inclusive bit reverses either
                // result.
                businessEventLine.SetIsCreditNull();
                businessEventLine.Amount = (isDefaultCredit) ? businessEventLine.Amount : -businessEventLine.Amount;
                businessEventLine.Amount = isInclusiveLine ? -businessEventLine.Amount : businessEventLine.Amount;
                if (hasExchangeTax)
                {
                    businessEventLine.AmountForeign = (isDefaultCredit) ? businessEventLine.AmountForeign : -businessEventLine.AmountForeign ;
                    businessEventLine.AmountForeign = isInclusiveLine ? -businessEventLine.AmountForeign : businessEventLine.AmountForeign;
                }
            }

            //consolidated event line amount, calc event line amount
            if (taxCodeType == 0)
            {
                // Type 0 codes replace the amount with the inclusive figure minus the consolidated
                // amount of the line's tax transaction; with a currency the local amount is
                // re-derived from the foreign result.
                var consolidatedAmount = GetConsolidatedAmount(businessEventLine.TaxTransactionId);
                if (hasExchangeTax)
                {
                    businessEventLine.AmountForeign = inclusiveFAmount - consolidatedAmount;
                    businessEventLine.Amount = Decimal.Round(businessEventLine.AmountForeign*exchangeRate, 2, MidpointRounding.AwayFromZero);                                        
                }
                else
                {
                    businessEventLine.Amount = inclusiveFAmount - consolidatedAmount;
                }
            }

            //fix amount issue which incorrectly upgraded after creating negative tax transaction
            if (negativeTax && taxCodeType != 1)
            {
                // After negative-tax handling, for types other than 1: other non-zero types negate
                // the cash row's stored amounts, while type 0 rebuilds them from the computed
                // figures, negated.
                if (taxCodeType != 0)
                {
                    transactionLine.InclusiveAmount = transactionLine.InclusiveAmount * -1;
                    transactionLine.Amount = transactionLine.Amount * -1;

                    if (hasExchangeTax)
                    {
                        transactionLine.InclusiveAmountForeign = transactionLine.InclusiveAmountForeign * -1;
                        transactionLine.AmountForeign = transactionLine.AmountForeign * -1;
                    }
                }
                else
                {
                     //Bug fix 89617: use eventAmount instead of businessEventLine.AmountForeign as Amount and AmountForeign on
                     //the event line table get's rounded off to 2dp and negative gets rounded off unfairly.
                    if (hasExchangeTax)
                    {                        
                        transactionLine.InclusiveAmountForeign = eventFAmount * -1;
                        transactionLine.AmountForeign = businessEventLine.AmountForeign * -1;
                        transactionLine.InclusiveAmount = inclusiveAmount * -1;
                        transactionLine.Amount = businessEventLine.Amount * -1;
                    }
                    else
                    {
                        transactionLine.InclusiveAmount = eventFAmount * -1;
                        transactionLine.Amount = businessEventLine.Amount * -1;
                    }
                }
            }

            // Round Event Line amount now that tax migration is done.
            businessEventLine.Amount = Math.Round(businessEventLine.Amount, 2, MidpointRounding.AwayFromZero);
            // Both amounts end rounded to 2 places away from zero, so 12.345 becomes 12.35 and
            // -12.345 becomes -12.35.
            if (hasExchangeTax)
            {
                businessEventLine.AmountForeign = Math.Round(businessEventLine.AmountForeign, 2, MidpointRounding.AwayFromZero);
            }

            // Lines pointing at another cash line get a line type from the target's window and an
            // OriginalEventId for the event that target belongs to.
            if (!transactionLine.IsDepositCashTransactionPtrNull())
            {
                // Some BankDeposit/VisaSpend Event lines need to be identified by their EntryWindow.
                int? sourceLineId;
                if (PremierWindowOwner.BankDeposit == (PremierWindowOwner)transactionLine.EntryWindow ||
                    PremierWindowOwner.Visa == (PremierWindowOwner)transactionLine.EntryWindow)
                {
                    // For deposit and Visa lines the target's window decides: bank entry and
                    // transfer targets give a bank transfer line, bank expense targets a
                    // Visa-assign line; other targets keep the mapped type.
                    var lineEntryWindow = GetCashTransactionEntryWindow(transactionLine.DepositCashTransactionPtr);
                    if (lineEntryWindow != null && PremierWindowOwner.BankENTRY == lineEntryWindow.Value)
                    {
                        businessEventLine.Type = (int) HuxleyEventLineType.BankTransferLine;
                    }
                    else if (lineEntryWindow != null && PremierWindowOwner.Transfer == lineEntryWindow.Value)
                    {
                        businessEventLine.Type = (int) HuxleyEventLineType.BankTransferLine;
                    }
                    else if (lineEntryWindow != null && PremierWindowOwner.BankExpense == lineEntryWindow.Value)
                    {
                        businessEventLine.Type = (int)HuxleyEventLineType.VisaAssignAmountLine;
                    }
                }

                // Original Id should point to the parent transaction row of a cash transaction line if
                // 1. The cash transaction line is part of BankENTRY/BankDeposit/Visa
                // 2. (SourceWindow is EntryWindow- cash line required) and the SourceJournal is either
                //      SalesReceipt/PurchasePayment/PayBill (Settle cash line required)
                sourceLineId = GetCashTransactionLineZeroId(transactionLine.DepositCashTransactionPtr);
                // The target's header is looked up first in CashEventIdMapper, which MigrateEvent
                // fills after each set, so headers migrated earlier in the run resolve directly. A
                // header recorded with a null event id, or not yet migrated, falls back to the
                // invoice record id of receipt, purchase-payment or pay-bill headers, used as the
                // event id as it stands.
                if (sourceLineId != null)
                {
                    int? originalEventId = default(int?);

                    // First check header migration id mapper
                    CashEventInfo cashEventInfo;
                    if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(sourceLineId.Value, out cashEventInfo))
                    {
                        originalEventId = cashEventInfo.BusinessEventId;
                    }

                    // Then fallback in case migration mapper hasn't got it yet
                    if (originalEventId == null)
                    {
                        var sourceJournal = GetCashTransactionSourceJournal(sourceLineId.Value);

                        if (sourceJournal != null)
                        {
                            if (sourceJournal == PremierSourceJournal.SalesReceipt ||
                                sourceJournal == PremierSourceJournal.PurchasePayment ||
                                sourceJournal == PremierSourceJournal.PayBill)
                            {
                                // Original event line to look up header data
                                var originalEventInvoiceId = GetCashTransactionInvoiceRecordId(sourceLineId.Value);

                                if (originalEventInvoiceId != null)
                                {
                                    originalEventId = originalEventInvoiceId.Value;
                                }
                            }
                        }
                    }
                    if (originalEventId != null)
                    {
                        businessEventLine.OriginalEventId = originalEventId.Value;
                    }
                }
            }

            // Check if Visa Spend business event
            if (transactionLine.IsDepositCashTransactionPtrNull() &&
                businessEvent.Type == (int) HuxleyEventType.BankExpense &&
                transactionLine.DepositStatus == (int) PremierDepositStatusType.Unmatched &&
                PremierWindowOwner.BankDeposit == (PremierWindowOwner)transactionLine.EntryWindow &&
                PremierWindowOwner.BankDeposit == (PremierWindowOwner)transactionLine.SourceWindow)
            {
                // An unmatched bank-expense line from the bank deposit window with no pointer is a
                // Visa spend line; its original event is the event of the header that the parallel
                // deposit line points at, found only through CashEventIdMapper.
                businessEventLine.Type = (int) HuxleyEventLineType.VisaAssignAmountLine;

                // Retrieve linked bank deposit id
                var bankDepositId = (bankDepositLine != null) ? GetCashTransactionLineZeroId(bankDepositLine.DepositCashTransactionPtr) : null;
                if (bankDepositId != null)
                {
                    int? sourceLineId = default(int?);
                    CashEventInfo cashEventInfo;
                    if (UpgradeVersionLegacyToV1Helper.CashEventIdMapper.TryGetValue(bankDepositId.Value, out cashEventInfo))
                    {
                        sourceLineId = cashEventInfo.BusinessEventId;
                    }

                    // Set the BankDeposit BusinessEvent Id as the Original Event Id
                    if (sourceLineId != null)
                    {
                        businessEventLine.OriginalEventId = sourceLineId.Value;
                    }
                }
            }

            if (!transactionLine.IsLocationRecordIdNull())
            {
                businessEventLine.LocationId = transactionLine.LocationRecordId;
            }
            if (!transactionLine.IsItemRecordIdNull())
            {
                businessEventLine.ItemId = transactionLine.ItemRecordId;
            }
            if (!transactionLine.IsActivityRecordIdNull())
            {
                businessEventLine.ActivityId = transactionLine.ActivityRecordId;
            }            

            businessEventLine.LineNumber = transactionLine.LineNumber;
            
            businessEventLine.IsReimbursed = false;

            // Reimbursed state is looked up per cash line and job.
            if (!transactionLine.IsJobRecordIdNull())
            {
                businessEventLine.IsReimbursed = GetJobReimbursedStatus(transactionLine.RecordID, transactionLine.JobRecordId);
            }


            //Set employee payment id
            if ((int) HuxleyEventLineType.SuperannuationLine == businessEventLine.Type)
            {
                // Superannuation lines take the raw cash amounts, replacing all sign and tax
                // handling above. They are linked to a payroll line when the pointer is a payroll
                // line id already saved by MigratePayrollEvent, whose payroll lines keep their
                // cash record ids.
                businessEventLine.Amount = transactionLine.Amount;
                if (hasExchangeTax)
                {
                    businessEventLine.AmountForeign = transactionLine.AmountForeign;
                }
                if (!transactionLine.IsDepositCashTransactionPtrNull() &&
                    _employeePaymentLineIdEventIdMap.ContainsKey(transactionLine.DepositCashTransactionPtr))
                {
                    businessEventLine.EmployeePaymentEventLineId = transactionLine.DepositCashTransactionPtr;
                    businessEventLine.EmployeePaymentEventId =
                        _employeePaymentLineIdEventIdMap[transactionLine.DepositCashTransactionPtr];
                }

                // The payment method record on a superannuation line becomes its fund id.
                if (!transactionLine.IsPaymentMethodRecordIdNull())
                {
                    businessEventLine.SuperannuationFundId = transactionLine.PaymentMethodRecordId;
                }
            }

            // The tax basis is updated from the final rounded amount, foreign when a tag applies;
            // the caller's default-credit flag goes in as the inclusive argument.
            if (!businessEventLine.IsTaxTransactionIdNull())
            {
                //TaxBasisAmount or Exclusive amount inc all taxes
                // The Amount property on Dataset will be off by 1c because does not take in account
                // rounding will assume it outputs what is required.
                decimal taxBasisAmount = (hasExchangeTax) ? businessEventLine.AmountForeign : businessEventLine.Amount;
                UpdateTaxTransactionTaxBasis(businessEventLine.TaxTransactionId,
                    taxBasisAmount, isDefaultCredit, taxInformationRows, hasExchangeTax, exchangeRate);
            }
            // ReSharper restore PossibleNullReferenceException
            return businessEventLine;
        }

        /// <summary>
        /// Builds one payroll line for a pay-only event without saving it. It keeps the cash line's
        /// RecordID, which MigratePayrollEvent writes with identity insert enabled, so
        /// superannuation lines and liability details can refer to it through
        /// DepositCashTransactionPtr. Type and sign depend on the payroll category type and the
        /// credited bit.
        /// </summary>
        protected EmployeePaymentEventLineDataSet.EmployeePaymentEventLineRow MigratePayrollEventLine
            (BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent, CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            var payrollEvenLine = _empPrEventLineTableHandle.Target.NewEmployeePaymentEventLineRow();

            //Lines can be assigned leave also
            payrollEvenLine.RecordID = transactionLine.RecordID;
            if (!transactionLine.IsAccountRecordIdNull())
            {
                payrollEvenLine.AccountId = transactionLine.AccountRecordId;
            }

            //Property bag
            //NOTE Payroll Subcategory Id not migrated as could be nulled.
            payrollEvenLine.Type = (int) HuxleyEmpPayeventType.Deduction;

            // Lines without a payroll category stay deductions.
            if (!transactionLine.IsPayrollCategoryRecordIdNull())
            {
                payrollEvenLine.PayrollCategoryId = transactionLine.PayrollCategoryRecordId;

                //Category id/Subcategory Id and Type set after making sure category types should exist.
                var categoryType = 0;
                // An unknown category leaves categoryType at 0 from TryGetValue, which is then
                // matched against the cases like any other value; unlisted types become
                // deductions.
                UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap.TryGetValue(payrollEvenLine.PayrollCategoryId, out categoryType);
                //Set the emp payment type
                switch (categoryType)
                {
                    case (int) PayrollCategoryType.HourlyWages:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.HourlyWagesLine;
                        // Hourly wage lines carry their units as hours.
                        payrollEvenLine.Hours = Convert.ToDecimal(transactionLine.Units);
                        break;
                    case (int) PayrollCategoryType.Superannuation:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.SuperannuationLine;
                        break;
                    case (int) PayrollCategoryType.PAYGTax:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.PayGTaxLine;
                        break;
                    case (int) PayrollCategoryType.FringeBenefitTax:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.FringeBenefitTaxLine;
                        payrollEvenLine.Hours = Convert.ToDecimal(transactionLine.Units);
                        break;
                    case (int) PayrollCategoryType.Expenses:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.ExpenseLine;
                        break;
                    case (int) PayrollCategoryType.LinkedHourlyWages:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.AccruedLine;
                        break;
                    case (int) PayrollCategoryType.Liability:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.LiabilityLine;
                        break;
                    case (int) PayrollCategoryType.Reimbursement:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.ReimbursementLine;
                        break;
                    default:
                        payrollEvenLine.Type = (int) HuxleyEmpPayeventType.Deduction;
                        break;
                }
            }
            var isCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.IsCredited);

            if (((int)HuxleyEmpPayeventType.HourlyWagesLine == payrollEvenLine.Type || (int)HuxleyEmpPayeventType.Deduction == payrollEvenLine.Type)
                && isCredit)
            {
                // Sign rules: hourly wages and deductions negate when credited; tax, accrued,
                // liability, expense, reimbursement and superannuation lines negate when not
                // credited; fringe benefit tax lines keep the raw amount either way. A PAYG line
                // of 200 without the credited bit gives -200; hourly wages of 1000 with it give
                // -1000.
                payrollEvenLine.Amount = (-1 * transactionLine.Amount);
            }
            else if (((int)HuxleyEmpPayeventType.PayGTaxLine == payrollEvenLine.Type || (int)HuxleyEmpPayeventType.AccruedLine == payrollEvenLine.Type ||
                    (int)HuxleyEmpPayeventType.LiabilityLine == payrollEvenLine.Type) && !isCredit)
            {
                payrollEvenLine.Amount = (-1 * transactionLine.Amount);
            }
            else if (((int)HuxleyEmpPayeventType.ExpenseLine == payrollEvenLine.Type ||
                    (int)HuxleyEmpPayeventType.ReimbursementLine == payrollEvenLine.Type) && !isCredit)
            {
                payrollEvenLine.Amount = (-1 * transactionLine.Amount);
            }
            else if ((int)HuxleyEmpPayeventType.SuperannuationLine == payrollEvenLine.Type && !isCredit)
            {
                payrollEvenLine.Amount = (-1 * transactionLine.Amount);
            }
            else
            {
                payrollEvenLine.Amount = transactionLine.Amount;
            }

            // A liability counts as paid only beyond Matched, not at Matched itself.
            payrollEvenLine.IsLiabilityPaid = transactionLine.DepositStatus > (int)PremierDepositStatusType.Matched;

            if ((int) HuxleyEmpPayeventType.HourlyWagesLine == payrollEvenLine.Type)
            {
                // Hourly wage lines take the pay period as dates unless an entitlement with leave
                // dates applies below; notes come from alpha data only when both a leave record
                // and memo 2 exist.
                payrollEvenLine.StartDate = transactionLine.PayStartDate;
                payrollEvenLine.EndDate = transactionLine.ThePayDate;
                payrollEvenLine.Notes = string.Empty;

                if (!transactionLine.IsPayrollLeaveRecordIdNull() &&
                    !transactionLine.IsMemo2RecordIdNull())
                {
                    payrollEvenLine.Notes = AlphaData.GetAlphaInfo1(transactionLine.Memo2RecordId);
                }

                var transactionEntitlementList = new List<int>();
                // Entitlement match: among the employee's entitlement categories, the first
                // linked-category entry whose list contains this line's category. Employee 7 with
                // [12,15] and a linked map {12: [30,31]} gives entitlement 12 for a category-30
                // line, and its leave dates replace the pay dates when both are present.
                if (EmployeeEntitlementCategory.TryGetValue(businessEvent.CardId, out transactionEntitlementList))
                {
                    var entitlements = UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat.Where(
                        l =>
                            (transactionEntitlementList.Contains(l.Key) && (l.Value.Contains(transactionLine.PayrollCategoryRecordId))));
                    if (entitlements.Any())
                    {
                        payrollEvenLine.EntitlementPayrollCategoryId = entitlements.First().Key;
                        if (!transactionLine.IsLeaveStartDateNull() && !transactionLine.IsLeaveEndDateNull())
                        {
                            payrollEvenLine.StartDate = transactionLine.LeaveStartDate;
                            payrollEvenLine.EndDate = transactionLine.LeaveEndDate;
                        }                        
                    }
                }                
            }
            return payrollEvenLine;
        }

        /// <summary>
        /// Builds one liability line for a bank expense event without saving it; the amount is
        /// negated when credited. A line pointing at a payroll line adds that pointer and amount to
        /// listPayLiability, and the protected MigrateEvent later pairs those entries with the
        /// saved lines by position. Dictionary.Add throws if two lines point at the same payroll
        /// line.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow MigratePayLiabilityEventLine
            (BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent, CashTransactionDataSet.CashTransactionRow transactionLine, ref Dictionary<int, decimal> listPayLiability)
        {
            var businessEventLine = _businessEventLineTableHandle.Target.NewBusinessEventLineRow();

            //Set Event line type. Handle start aliasing lines.
            var eventLineType = BusinessEventTypeMapper.GetHuxleyCashEventLineType(transactionLine);
            ReassignedEventLineType(transactionLine, ref eventLineType);
            
            businessEventLine.Type = (int)eventLineType;

            if (!transactionLine.IsAccountRecordIdNull())
            {
                businessEventLine.AccountId = transactionLine.AccountRecordId;
            }

            if (!transactionLine.IsLineMemoRecordIdNull())
            {
                businessEventLine.Description = MemoData.GetMemo1(transactionLine.LineMemoRecordId);
            }

            var isCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.IsCredited);
            businessEventLine.Amount = isCredit ? (-1*transactionLine.Amount) : transactionLine.Amount;
           
            businessEventLine.IsReimbursed = false;
            
            // Add liability detail to a list, create later after converting payment lines
            if (!transactionLine.IsDepositCashTransactionPtrNull())
            {
                listPayLiability.Add(transactionLine.DepositCashTransactionPtr, businessEventLine.Amount);
            }

            //Liability line has a payroll category tb 51, other lines are 63, 69, 70
            if (!transactionLine.IsPayrollCategoryRecordIdNull())
            {
                // The category is kept only when the helper map knows it; otherwise a warning is
                // logged and the line has no category.
                if (UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap.ContainsKey(transactionLine.PayrollCategoryRecordId))
                {
                    businessEventLine.PayrollCategoryId = transactionLine.PayrollCategoryRecordId;
                }
                else
                {
                    UpgradeLogging.WarningList.Add("Payroll category id missing from PayLiability event line for cashId: "
                                                   + transactionLine.RecordID);
                }
            }

            businessEventLine.LineNumber = transactionLine.LineNumber;         

            //Record map not required

            return businessEventLine;
        }

        /// <summary>
        /// Migrate the event property to UI settings
        /// </summary>
        /// <param name="eventId">Event created migrated</param>
        /// <param name="transactionLine">Cash transaction line</param>
        protected void MigrateEventProperty(int eventId, CashTransactionDataSet.CashTransactionRow transactionLine, PremierPurgedWindow? createdBy = null)
        {
            // Created-by window: the source window, replaced for financial charges by the purged
            // bill or invoice window chosen from the entry window, then by createdBy when given. A
            // remaining 0 is mapped from the entry window, with purged bill as fallback.
            var windowId = transactionLine.SourceWindow;
            if (_isFinancialChargeLine)
            {
                //Event window is BankENTRY for all line types and line numbers
                //Use EntryWindow to determine exact purged window
                var entryWindow = (PremierWindowOwner)transactionLine.EntryWindow;
                switch (entryWindow)
                {
                    //Debit window
                    case PremierWindowOwner.DebitFC:
                    case PremierWindowOwner.Bill:
                        windowId = (short)PremierPurgedWindow.PurgedBill;
                        break;
                    //Credit window
                    case PremierWindowOwner.CreditFC:
                    case PremierWindowOwner.Invoice:
                        windowId = (short)PremierPurgedWindow.PurgedInvoice;
                        break;
                }
            }
            
            // Override the migration for event entered in Purged windows            
            if (createdBy.HasValue)
            {
                windowId = (short)createdBy.Value;
            }           

            if (windowId == 0) // Assumption: No sourceWindow value means Purged Header
            {
                switch ((PremierWindowOwner)transactionLine.EntryWindow)
                {
                    case PremierWindowOwner.BankENTRY:
                        windowId = (int)PremierPurgedWindow.PurgedBankspend;
                        break;

                    case PremierWindowOwner.Bill:
                    case PremierWindowOwner.DebitFC:
                        windowId = (int)PremierPurgedWindow.PurgedBill;
                        break;

                    case PremierWindowOwner.Invoice:
                    case PremierWindowOwner.CreditFC:
                        windowId = (int)PremierPurgedWindow.PurgedInvoice;
                        break;

                    default:
                        windowId = (int)PremierPurgedWindow.PurgedBill;
                        break;
                }
            }

            _eventPropertyTableAdapter.Insert(
                Convert.ToInt16(EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.CreatedByScreen,
                null,
                windowId,
                null,
                null,
                null,
                null);

            var isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf,
                                                                          CashTransactionBitField.IsTaxInclusive);
            _eventPropertyTableAdapter.Insert(Convert.ToInt16(EventPropertyType.PROPERTY_BOOL),
                                              eventId,
                                              EventPropertyKeys.IsTaxInclusiveOnScreen,
                                              null,
                                              null,
                                              null,
                                              isTaxInclusive,
                                              null,
                                              null);


            if ((int)PremierWindowOwner.BankExpense == windowId)
            {
                //Visa periods added
                _eventPropertyTableAdapter.Insert(Convert.ToInt16(EventPropertyType.PROPERTY_DATETIME),
                                              eventId,
                                              "FilterDateFrom",
                                              null,
                                              null,
                                              null,
                                              null,
                                              transactionLine.PayStartDate,
                                              null);


                _eventPropertyTableAdapter.Insert(Convert.ToInt16(EventPropertyType.PROPERTY_DATETIME),
                                              eventId,
                                              "FilterDateTo",
                                              null,
                                              null,
                                              null,
                                              null,
                                              transactionLine.ThePayDate,
                                              null);
            }
        }

        /// <summary>
        /// Invoice and credit financial-charge windows are always tax-collected; journals only when
        /// their report type is the activity statement; every other window is not.
        /// </summary>
        protected static bool GetIsTaxCollectedEvent(PremierWindowOwner windowOwner, PremierBASReportType basReportType)
        {
            switch (windowOwner)
            {
                case PremierWindowOwner.Invoice: return true;
                case PremierWindowOwner.CreditFC: return true;
                case PremierWindowOwner.GeneralJournal:
                {
                    return basReportType == PremierBASReportType.ProActivityStatement;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Only the bank deposit window counts; MigrateEvent uses this to add the saved id to
        /// DepositedEventIds.
        /// </summary>
        protected static bool IsBankDepositEvent(PremierWindowOwner windowOwner)
        {
            return (PremierWindowOwner.BankDeposit == windowOwner);
        }

        /// <summary>
        /// Decides whether MigrateEventProperty runs for a saved event: not for memos exactly
        /// equal, ignoring case, to the end-of-year text, and not for superannuation pay events.
        /// IsSystem in MigrateBusinessEvent uses a looser contains test.
        /// </summary>
        protected static bool HasEventProperty(BusinessEventAutoInsertDataSet.BusinessEventRow bEvent)
        {
            //Will not migrate event property for End of year adjustments
            if (!bEvent.IsMemoNull() && (bEvent.Memo.ToUpper().Equals("END OF YEAR ADJUSTMENT")))
            {
                return false;
            }

            //Will not add UI event property to superannuation events
            return bEvent.Type != (int)HuxleyEventType.InternalPayEmployeeSuperannuation;
        }       

        public int? MigrateEvent(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, IEnumerable<CashTransactionDataSet.CashTransactionRow> bankDepositTransactionSet)
        {
            int? businessEventId = null;
            // Materialised once so the first and second line lookups, counts, look-ahead and
            // repeated Any calls all see the same rows without re-running a deferred query.
            cashTransactionSet = cashTransactionSet.ToList();
            var firstCashLine = GetFirstCashRowFromSet(cashTransactionSet);
            // Purged sales and purchases get a header only, through MigratePurgedSaleOrPurchase,
            // and this method returns null even when that saves an event.
            if (IsPurgedSaleOrPurchase(firstCashLine))
            {
                MigratePurgedSaleOrPurchase(cashTransactionSet);
                return null;
            }
            // An unmigratable set returns before anything is saved or recorded in
            // CashEventIdMapper.
            if (!CanMigrate(firstCashLine)) return null;

            var isGeneralJournal = IsGeneralJournal((PremierWindowOwner)firstCashLine.EntryWindow);

            CashTransactionDataSet.CashTransactionRow secondCashLine;            
            BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent = null;
            List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> eventLines
                = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();
            var payrollEvent = new List<EmployeePaymentEventLineDataSet.EmployeePaymentEventLineRow>();

            IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows = new List<TaxInformationDataSet.TaxInformationRow>();
            var hasTaxCol = false;
            var hasBankDep = false;
            var isSuperannuationSwap = false;
            var hasMultiCol = !firstCashLine.IsCurrencyTagRecordIdNull();
            EmployeePaymentEventLineDataSet.EmployeePaymentEventLineRow empPrEventLineRow = null;

            // Refreshed into the static fields before IsFinancialChargeLine and the header build,
            // both of which read them.
            _electronicPaymentsAcctId = GetDefaultAccountAccountId(DefaultAccountSettingType.ElectronicPayments);
            _undepositedFundsAcctId = GetDefaultAccountAccountId(DefaultAccountSettingType.UndepositedFunds);
            _lateChargesSalesAcctId = GetDefaultAccountAccountId(DefaultAccountSettingType.LateChargesonCredits);
            _lateChargesPurchasesAcctId = GetDefaultAccountAccountId(DefaultAccountSettingType.LateChargesFortheBank);

            //Financial Charge migration - problem of reuse of InvoiceRecordId on Line 1 to point to OriginalInvoiceRecordID
            _isFinancialChargeLine = IsFinancialChargeLine(cashTransactionSet);

            //Declare here as must apply to each payment method
            //Payroll cash accounting settings
            _cashTransactionSet = cashTransactionSet;
            // Must follow the assignment of _cashTransactionSet just above, which it scans.
            _hasCurrentEarnings = IsCurrentEarningsTransaction();

            secondCashLine = GetSecondCashRowFromSet(cashTransactionSet);

            // Pairs of line number and invoice id for order deposits, registered only after the
            // event id is known.
            var orderDepositList = new List<Tuple<int, int>>();

            /*Map out Payment Id and event line id*/
            var payLiabilityList = new Dictionary<int, decimal>();
            
            // Position in cashTransactionSet for the payroll look-ahead; it advances once per
            // iterated line.
            var lineIndex = 0;

            /* Fix Foreign Currency Gain and Loss amount calculation */
            var gainAndLossAmount = 0m;
            var transactionLines = cashTransactionSet;
            // Multi-currency bill or customer payments get foreign-exchange gain and loss handled
            // apart from ordinary lines.
            var isMulticurrencyBillOrSalePayment = hasMultiCol && firstCashLine.EntryWindow.In((short)PremierWindowOwner.PayBill, (short)PremierWindowOwner.SupplierPayment,
                                                               (short)PremierWindowOwner.ReceivePayment, (short)PremierWindowOwner.CustomerPayment);
            if (isMulticurrencyBillOrSalePayment)
            {
                var isBillPayment = firstCashLine.EntryWindow.In((short)PremierWindowOwner.PayBill, (short)PremierWindowOwner.SupplierPayment);
                // Finds the gain/loss line and its matching trade line; when both exist they are
                // left out of the loop so they become no event lines, and their amount is spread
                // over the remaining lines afterwards.
                gainAndLossAmount = GetGainAndLossAmount(cashTransactionSet, isBillPayment, out var gainAndLossLines);

                // Remove gain and loss lines
                if (gainAndLossLines.IsNotEmpty())
                {
                    transactionLines = cashTransactionSet.Where(a => !gainAndLossLines.Contains(a.LineNumber));
                }
            }

            foreach (var transactionLine in transactionLines)
            {
                CashTransactionDataSet.CashTransactionRow bankDepositLine = null;
                if (bankDepositTransactionSet != null)
                {
                    // The deposit set is indexed by line number, so it must hold at least
                    // LineNumber + 1 rows or ElementAt throws.
                    bankDepositLine = bankDepositTransactionSet.ElementAt(transactionLine.LineNumber);
                }

                // Header Properties
                if (transactionLine.LineNumber == 0)
                {                                
                    var payDetailId = InsertPaymentDetails(transactionLine);
                    businessEvent = MigrateBusinessEvent(transactionLine, payDetailId, secondCashLine);
                    taxInformationRows = GetTaxInformationByEventRecordId(transactionLine.RecordID).ToList();
                    
                    if (isGeneralJournal && hasMultiCol)
                    {
                        //Migration does not mark the upgraded GJ entries as "General Journal Reversal".
                        businessEvent.IsEditable = false;
                        businessEvent.IsDeletable = false;
                        
                        //Edge case - 90806 - GJ does not get inserted into _businessEventHandle because isEditable = false;
                    }

                    // Tax-collected state uses the header window and the report type of the first
                    // TaxInformation row.
                    hasTaxCol = GetIsTaxCollectedEvent((PremierWindowOwner) transactionLine.EntryWindow, GetBasReportType(taxInformationRows));

                    hasBankDep = IsBankDepositEvent((PremierWindowOwner) firstCashLine.EntryWindow);

                    // Base-task tax state is prepared from the whole set before any line is
                    // migrated.
                    InitializeCashTaxInfo(cashTransactionSet, taxInformationRows);                                        
                }
                // Line Properties. For non-GJ will start from 1 unless lineNumber0 is payroll
                if (isGeneralJournal || transactionLine.LineNumber != 0)
                {
                    // Build up a list of Invoice Ids and Cash Line Ids
                    if (!transactionLine.IsInvoiceRecordIdNull() && 2 == DataConversionUtility.GetIntFromBitFields(transactionLine.Cf, 4, 4)) // TypeNum == 2
                    {
                        // Recorded for lines with an invoice id whose packed type field in Cf
                        // equals 2.
                        orderDepositList.Add(new Tuple<int, int>(transactionLine.LineNumber, transactionLine.InvoiceRecordId));
                    }

                    if (businessEvent != null && (int) HuxleyEventType.PayEmployeeAppOnly == businessEvent.Type)
                    {                       
                        //Migrate and add to list to ensure order.
                        var prEventLine = MigratePayrollEventLine(businessEvent, transactionLine);
                        //Get EmployeeEventLine Id. If missing, only set to surpannuation line if correct transaction pair
                        
                        // Note: memory variable also used for liability line
                        var empPrEventLineId = prEventLine.RecordID;
                        // Superannuation/PAYG pairing: the first such line outside financial
                        // charges is held. If the next cash line has the same category, that
                        // line's id receives the job allocations. A held line with zero amount and
                        // no matching next line moves to its expense account, is negated, marked
                        // paid and saved alone. Otherwise the held line is not added; the
                        // following line is added with the held line's account as its expense
                        // account, and pairing resets.
                        if (!isSuperannuationSwap)
                        {
                            //On first superannuation line determine if there is an SA flip in accounts.
                            //If account numbers flip-flop then must be empPrEventCategory tb 87
                            if ((!_isFinancialChargeLine) && ((int) HuxleyEmpPayeventType.SuperannuationLine == prEventLine.Type ||
                                (int)HuxleyEmpPayeventType.PayGTaxLine == prEventLine.Type))
                            {
                                isSuperannuationSwap = true;
                                empPrEventLineRow = prEventLine;

                                // time to match
                                // migrate may fail if contains trans is at ElectronicSourceJournal
                                var nextTransLine = cashTransactionSet.ElementAtOrDefault(lineIndex + 1);
                                // The look-ahead reads the unfiltered set by position.
                                if (nextTransLine != null && !nextTransLine.IsPayrollCategoryRecordIdNull() &&
                                    nextTransLine.PayrollCategoryRecordId == empPrEventLineRow.PayrollCategoryId)
                                {
                                    empPrEventLineId = nextTransLine.RecordID;
                                }


                                if (prEventLine.Amount == 0 && ((nextTransLine == null) ||
                                    !nextTransLine.IsPayrollCategoryRecordIdNull()
                                    && nextTransLine.PayrollCategoryRecordId != empPrEventLineRow.PayrollCategoryId))
                                {
                                    //Flip-Flip-Flip
                                    empPrEventLineRow.ExpenseAccountId = empPrEventLineRow.AccountId;

                                    // ReSharper disable once InconsistentNaming
                                    var payrollExpensePayrollAcct = new int[2];
                                    // The category's account pair comes from the helper map and
                                    // its first entry becomes the line's account.
                                    UpgradeVersionLegacyToV1Helper.PRSuperannuationExpenseOrExpensePayrollAcctMap.TryGetValue(empPrEventLineRow.PayrollCategoryId, out payrollExpensePayrollAcct);

                                    empPrEventLineRow.AccountId = payrollExpensePayrollAcct[0];
                                    empPrEventLineRow.Amount = -empPrEventLineRow.Amount;
                                    empPrEventLineRow.IsLiabilityPaid = true;
                                    payrollEvent.Add(empPrEventLineRow);
                                    //Flop-Flop-Flop                                    
                                    isSuperannuationSwap = false;
                                }
                            }
                            else
                            {
                                //add prEventLines here if no BankExpense match
                                payrollEvent.Add(prEventLine);
                            }
                        }
                        else
                        {
                            isSuperannuationSwap = false;
                            //add prEventLines here if swap
                            prEventLine.ExpenseAccountId = empPrEventLineRow.AccountId;
                            payrollEvent.Add(prEventLine);
                        }

                        //Get job list to link to payrollEventline and migrate to job allocation
                        var jList = GetJobListFromCashId(transactionLine.RecordID);
                        // Each job recorded for the cash line becomes an allocation on the payroll
                        // line id chosen above.
                        if (jList != null)
                        {
                            foreach (var job in jList)
                            {
                                InsertEmployeePaymentEventFinancialLineJobAllocation(empPrEventLineId, job, transactionLine.RecordID);
                            }
                        }
                    }
                    else if (businessEvent != null && (int) HuxleyEventType.BankExpense == businessEvent.Type)
                    {
                        //Same as above but for liability only.
                        //Populate empPrEventLineId map here.
                        if (_isFinancialChargeLine) // Special case which does not migrate for FC. This has Non AppPayInline type.
                        {
                            // Financial-charge bank expense lines are migrated as ordinary event
                            // lines instead of liability lines.
                            var fcbusinessEventLine = MigrateBusinessEventLine(businessEvent, transactionLine, bankDepositLine, taxInformationRows, hasTaxCol);
                            if (fcbusinessEventLine != null) eventLines.Add(fcbusinessEventLine);
                        }
                        else
                        {
                            // Only liability lines numbered 1 or more join eventLines, while any
                            // pointer they carry is always recorded in payLiabilityList.
                            var payrollEventLine = MigratePayLiabilityEventLine(businessEvent, transactionLine, ref payLiabilityList);
                            
                            // Payment details should be after Visa payroll liability line
                            if (transactionLine.LineNumber >= 1)
                            {
                                eventLines.Add(payrollEventLine);
                            }
                        }
                    }
                    else
                    {
                        // Financial charges swap accounts between header and line: header account
                        // A with line account B ends as header B and line A.
                        var businessEventLine = MigrateBusinessEventLine(businessEvent, transactionLine, bankDepositLine, taxInformationRows, hasTaxCol);
                        if (businessEventLine != null && (businessEvent != null))
                        {
                             if (_isFinancialChargeLine)
                             {
                                var businessEventTypeId = businessEvent.AccountId;
                                businessEvent.AccountId = businessEventLine.AccountId;
                                businessEventLine.AccountId = businessEventTypeId;
                            }
                            eventLines.Add(businessEventLine);
                        }
                    }
                    
                }
                lineIndex++;
            }

            //Force gain and loss to 1 line
            if (isMulticurrencyBillOrSalePayment && gainAndLossAmount != 0 && businessEvent != null && businessEvent.Type.In(
                (int) HuxleyEventType.PaymentMade,
                (int) HuxleyEventType.PaymentReceived,
                (int) HuxleyEventType.NonTradePayment,
                (int) HuxleyEventType.ReceiveMoney,
                (int) HuxleyEventType.InvoicePayment,
                (int) HuxleyEventType.RefundPayment))
            {
                // Gain and loss is spread only for the payment event types listed, and only when
                // the set had a non-zero amount.
                SetGainAndLoss(eventLines, cashTransactionSet, gainAndLossAmount);
            }

            /* Divergence with EventLines*/
            if(businessEvent != null && (int) HuxleyEventType.PayEmployeeAppOnly == businessEvent.Type)
            {
                //Convert7/96 bug transactions
                //5 = Accrued Entitlements / 9 = Accrued Allowance ... line No 1-5
                //2 = Retained Deduction/ 10 = Retained Allowance . line no 6-10
                businessEventId = MigratePayrollEvent(businessEvent, payrollEvent);

                // Time allocations need the saved payroll event id, so they are inserted only
                // after MigratePayrollEvent returns one.
                if( businessEventId.HasValue )
                {
                    InsertEmployeePaymentEventTimeAllocation(cashTransactionSet, businessEventId.Value);
                }
            }
            else
            {
                // Every other type, including pay-with-liability events, is saved with its lines
                // and liability pairs by the protected overload.
                businessEventId = MigrateEvent(businessEvent, eventLines, payLiabilityList);
            }

            var cashEventInfo = new CashEventInfo
            {
                BusinessEventId = businessEventId,
                DepositStatus = firstCashLine.DepositStatus
            };

            UpgradeVersionLegacyToV1Helper.CashEventIdMapper.Add(firstCashLine.RecordID, cashEventInfo);

            if (businessEventId != null)
            {
                if (isGeneralJournal && hasMultiCol)
                {
                    // Foreign journal entries are flagged with a boolean property as well as being
                    // locked.
                    _eventPropertyTableAdapter.Insert(
                        Convert.ToInt16(EventPropertyType.PROPERTY_BOOL),
                        (int)businessEventId,
                        EventPropertyKeys.MigratedForeignGJ,
                        null,
                        null,
                        null,
                        true,
                        null,
                        null);

                }

                /* Add lines to Order Deposit Map */
                // Re-work for BankENTRY and BankDeposit - ORs (1..n)-(1)
                foreach (var depositInfo in orderDepositList)
                {
                    // Each invoice collects the payment event id and line number of every line
                    // paid against it; GetValueOrNew starts a list for a new invoice.
                    UpgradeVersionLegacyToV1Helper.OrderDepositList.GetValueOrNew(depositInfo.Item2).Add(
                        new OrderDepositInfo
                        {
                            PaymentEventId = (int)businessEventId,
                            LineNumber = depositInfo.Item1
                        });
                }

                if (hasBankDep)
                {
                    // Ids of bank deposit events are collected in the shared helper list.
                    UpgradeVersionLegacyToV1Helper.DepositedEventIds.Add((int)businessEventId);
                }

                //Set event as read-only for migrated payment entry window with not all components migrated
                if (HasEventProperty(businessEvent))
                {
                    // A multi-currency payment with components not all migrated is logged and gets
                    // the purged bank-spend window as created-by; other events use their own
                    // window.
                    if (isMulticurrencyBillOrSalePayment && !_cashTransactionTaskHelper.AreAllComponentsMigrated(transactionLines))
                    {
                        // Log warning
                        UpgradeLogging.AddWarning("[MC] PayBill/ReceivePayment Id: {0} '{1}' on '{2}' marked as not editable because not all components are migrated",
                            businessEventId.Value, businessEvent != null ? businessEvent.Description : "--", businessEvent?.DateOccurred.ToString("dd/MM/yyyy"));
                        // Mark the BusinessEvent as not editable by setting SourceWindow to 77
                        MigrateEventProperty(businessEventId.Value, firstCashLine, PremierPurgedWindow.PurgedBankspend);
                    }
                    else
                    {
                    	MigrateEventProperty(businessEventId.Value, firstCashLine);
                    }
                }

                //Select Event Type stuff for EFT Bill/Invoice Payment. Ignore QE for superannuation.
                bool electronicCleared = (businessEvent != null) && (!businessEvent.IsIsElectronicallyProcessedNull());
                bool bankDeposited = (businessEvent != null) && (!businessEvent.IsIsDepositedNull());
                // These test whether the flags were set at all, not their values: a header with
                // IsElectronicallyProcessed false still counts as electronic here.
                if ((electronicCleared) || (bankDeposited))
                {
                    // Only sets with a line at exactly Processed are added to the selected-rows
                    // list.
                    var uncleared = cashTransactionSet.Any(c => c.DepositStatus == (int) PremierDepositStatusType.Processed);

                    if (uncleared)
                    {
                        // Builds the new list value: the first id starts it and marks an insert;
                        // later ids are appended, so '101,102' plus 103 gives '101,102,103', and
                        // update the row.
                        var typeFlag = electronicCleared ? _companyPropertyPEPCache : _companyPropertyPBDCache;
                        var insertRow = false;

                        if (string.IsNullOrWhiteSpace(typeFlag))
                        {
                            typeFlag = businessEventId.ToString();
                            insertRow = true;
                        }
                        else
                        {
                            typeFlag += string.Format(",{0}", businessEventId);
                        }

                        // Values of 255 characters or more are neither cached nor written; the id
                        // is logged as skipped and the list keeps its previous value.
                        if (typeFlag.Length < 255)
                        {
                            if (electronicCleared)
                            {
                                _companyPropertyPEPCache = typeFlag;
                            }
                            else
                            {
                                _companyPropertyPBDCache = typeFlag;
                            }

                            MigrateCompanyProperty(electronicCleared ? PEP_SELECTEDROWS : PBD_SELECTEDROWS, typeFlag, insertRow);
                        }
                        else
                        {
                            UpgradeLogging.WarningList.Add((electronicCleared ? "Electronic Payment Id: " : "Bank Deposit Id: ")
                                                           + businessEventId +
                                                           " not added as selected because has exceeded the limit of 255 characters");
                        }
                    }
                }
            }

            // Journal transactions are migrated last, for every set that reaches this point, with
            // an event id that may be null.
            JournalTransactionMigrator.MigrateJournalTransaction(cashTransactionSet, businessEventId);
            return businessEventId;
        }

        /// <summary>
        /// Finds the first line on the foreign-exchange gain/loss account, then a line on the trade
        /// account (payables for bills, receivables otherwise) with the same Amount. Without either
        /// it returns 0 and leaves the line array null. The amount is kept when credited and
        /// negated otherwise: 5 uncredited gives -5. Both line numbers are returned so the caller
        /// can skip those lines.
        /// </summary>
        private static decimal GetGainAndLossAmount(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, bool isBillPayment, out int[] gainAndLossLines)
        {
            gainAndLossLines = null;
            cashTransactionSet = cashTransactionSet.ToListWithCheck();
            var gainAndLossAccountId = GetDefaultAccountAccountId(DefaultAccountSettingType.ForeignExchangeGainsandLosses);
            var gainAndLossLine = cashTransactionSet.FirstOrDefault(a => !a.IsAccountRecordIdNull() && a.AccountRecordId == gainAndLossAccountId);
            if (gainAndLossLine == null)
            {
                return 0;
            }

            var tradeAccountId = GetDefaultAccountAccountId(isBillPayment
                ? DefaultAccountSettingType.AccountsPayable
                : DefaultAccountSettingType.AccountsReceivable);
            var tradeLine = cashTransactionSet.FirstOrDefault(a => !a.IsAccountRecordIdNull() && a.AccountRecordId == tradeAccountId && a.Amount == gainAndLossLine.Amount);
            if (tradeLine == null)
            {
                return 0;
            }

            var isCredited = DataConversionUtility.GetBooleanFromBitFields(gainAndLossLine.Cf, CashTransactionBitField.IsCredited);
            var gainAndLossAmount = isCredited ? gainAndLossLine.Amount : (-gainAndLossLine.Amount);
            gainAndLossLines = new[] {gainAndLossLine.LineNumber, tradeLine.LineNumber};
            return gainAndLossAmount;
        }

        /// <summary>
        /// Spreads the set's gain and loss over the event lines: every line but the last gets its
        /// own amount from its invoice rate, and whatever remains goes to the last line. A total of
        /// 12 with lines computing 5 and 0 leaves 7 for the last. Cash line numbers must be unique,
        /// as SingleOrDefault throws on duplicates.
        /// </summary>
        private void SetGainAndLoss(IList<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> rows, IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, decimal gainAndLossAmount)
        {
            if (gainAndLossAmount == 0)
            {
                return;
            }

            var rowCount = rows.Count;
            var gainAndLossAccountId = GetDefaultAccountAccountId(DefaultAccountSettingType.ForeignExchangeGainsandLosses);
            cashTransactionSet = cashTransactionSet.ToListWithCheck();
            for (var rowIndex = 0; rowIndex < rowCount - 1; ++rowIndex)
            {
                var cashTransaction = cashTransactionSet.SingleOrDefault(a => a.LineNumber == rows[rowIndex].LineNumber);
                if (cashTransaction == null || cashTransaction.IsInvoiceRecordIdNull())
                {
                    continue;
                }

                var rowGainAndLossAmount = CalculateGainAndLoss(rows[rowIndex], cashTransaction.InvoiceRecordId);
                if (rowGainAndLossAmount != 0)
                {
                    SetGainAndLoss(rows[rowIndex], rowGainAndLossAmount, gainAndLossAccountId);
                    gainAndLossAmount = gainAndLossAmount - rowGainAndLossAmount;   // Remaining amount
                }
            }
            if (gainAndLossAmount != 0)
            {
                SetGainAndLoss(rows[rowCount - 1], gainAndLossAmount, gainAndLossAccountId);
            }
        }

        /// <summary>
        /// A company without a gain/loss account leaves the row unchanged.
        /// </summary>
        private void SetGainAndLoss(IGainAndLostEventLine row, decimal gainAndLossAmount, int? gainAndLossAccountId)
        {
            if (gainAndLossAccountId == null)
            {
                return;
            }

            row.GainLossAccountId = gainAndLossAccountId.Value;
            row.GainLossAmount = gainAndLossAmount;
        }

        /// <summary>
        /// Gain or loss of one line: its foreign amount valued at the invoice's rate minus its
        /// local amount at payment. Invoice rate 0.8 gives 1/0.8 = 1.25; 100 foreign is 100 / 1.25
        /// = 80.00, and a line amount of 75 yields 5. An invoice without a tag yields 0.
        /// </summary>
        private decimal CalculateGainAndLoss(BusinessEventLineAutoInsertDataSet.BusinessEventLineRow row, int invoiceId)
        {
            var invoiceTagRow = GetInvoiceForeignCurrencyTag(invoiceId);
            if (invoiceTagRow == null)
            {
                return 0;
            }

            var invoiceCurrencyRate = Decimal.Round(1 / (decimal)invoiceTagRow.ExchangeRate, 8, MidpointRounding.AwayFromZero);
            var invoiceFx = Decimal.Round(row.AmountForeign / invoiceCurrencyRate, 2, MidpointRounding.AwayFromZero);
            return invoiceFx - row.Amount;
        }

        /// <summary>
        /// Currency tag of a sale or purchase; null when it has none. The scalar is cast straight
        /// to int?.
        /// </summary>
        private CurrencyTagDataSet.CurrencyTagRow GetInvoiceForeignCurrencyTag(int invoiceId)
        {
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                                                    String.Format(
                                                        "SELECT TOP(1) CurrencyTagRecordId FROM SaleAndPurchase WHERE RecordID = {0}",
                                                        invoiceId));
            return (obj == null || DBNull.Value == obj) ? null : GetForeignCurrencyTag((int?)obj);
        }

        private void MigratePurgedSaleOrPurchase(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            _isFinancialChargeLine = false;

            var firstCashLine = GetFirstCashRowFromSet(cashTransactionSet);
            BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent = null;
            var eventLines = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();

            //Declare here as must apply to each payment method
            //Payroll cash accounting settings
            _cashTransactionSet = cashTransactionSet;
            _hasCurrentEarnings = IsCurrentEarningsTransaction();

            var secondCashLine = GetSecondCashRowFromSet(cashTransactionSet);

            /*Map out Payment Id and event line id*/
            var payLiabilityList = new Dictionary<int, decimal>();

            foreach (var transactionLine in cashTransactionSet)
            {
                if (transactionLine.LineNumber == 0)
                {
                    var payDetailId = InsertPaymentDetails(transactionLine);
                    businessEvent = MigrateBusinessEvent(transactionLine, payDetailId, secondCashLine);
                }
            }
            if (businessEvent!=null)
            {
                // Nulls become 0 so the saved purged header has complete totals.
                if (businessEvent.IsCachedAmountNull())
                {
                    businessEvent.CachedAmount = 0;
                }
                if (businessEvent.IsCachedTaxAmountNull())
                {
                    businessEvent.CachedTaxAmount = 0;
                }
                if (businessEvent.IsCachedAmountForeignNull())
                {
                    businessEvent.CachedAmountForeign = 0;
                }
                if (businessEvent.IsCachedTaxAmountForeignNull())
                {
                    businessEvent.CachedTaxAmountForeign = 0;
                }
                if (businessEvent.IsAllocatedAmountNull())
                {
                    businessEvent.AllocatedAmount = 0;
                }
                if (businessEvent.IsAllocatedAmountForeignNull())
                {
                    businessEvent.AllocatedAmountForeign = 0;
                }
                if (businessEvent.IsAppliedAmountNull())
                {
                    // Applied amount is total plus tax minus allocated: 100 + 10 - 0 gives 110;
                    // the foreign figure follows the same rule.
                    businessEvent.AppliedAmount = businessEvent.CachedAmount + businessEvent.CachedTaxAmount -
                                                  businessEvent.AllocatedAmount;
                }
                if (businessEvent.IsAppliedAmountForeignNull())
                {
                    businessEvent.AppliedAmountForeign = businessEvent.CachedAmountForeign +
                                                         businessEvent.CachedTaxAmountForeign -
                                                         businessEvent.AllocatedAmountForeign;
                }
                if (businessEvent.IsCachedDateClosedNull())
                {
                    // Closed date is the last payment date, which MigrateBusinessEvent sets to the
                    // transaction date, or else the event date.
                    businessEvent.CachedDateClosed =
                        !businessEvent.IsCachedLastPaymentDateNull() ? businessEvent.CachedLastPaymentDate : businessEvent.DateOccurred;
                }
            }
            // Saved with no lines, so the protected MigrateEvent logs its no-lines warning for
            // each purged set that has a header.
            var businessEventId = MigrateEvent(businessEvent, eventLines, payLiabilityList);

            var cashEventInfo = new CashEventInfo
            {
                BusinessEventId = businessEventId,
                DepositStatus = firstCashLine.DepositStatus
            };

            UpgradeVersionLegacyToV1Helper.CashEventIdMapper.Add(firstCashLine.RecordID, cashEventInfo);

            if (businessEventId != null)
            {
                //Set event as read-only whenever migrated from purged journal/invoice to avoid having pairs of events
                //which looks identical
                if (HasEventProperty(businessEvent))
                {
                    // Created-by and tax-inclusive properties follow the usual HasEventProperty
                    // rule.
                    MigrateEventProperty(businessEventId.Value, firstCashLine);        
                }
            }

            JournalTransactionMigrator.MigrateJournalTransaction(cashTransactionSet, businessEventId);
        }

        private static bool IsGeneralJournal(PremierWindowOwner entryWindow)
        {
            return entryWindow == PremierWindowOwner.GeneralJournal;
        }

        // Should take values from BAS Box flags - Set internally on TaxInformation tablew
        private static PremierBASReportType GetBasReportType(IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // Just check first row as all will be same
            var taxInformation = taxInformationRows.FirstOrDefault();
            // The report type comes from a packed bit field of the first row's Tif; no rows give
            // None.
            return taxInformation != null
                ? (PremierBASReportType) DataConversionUtility.GetIntFromBitFields(taxInformation.Tif, 3, 2)
                : PremierBASReportType.None;
        }

        private IEnumerable<TaxInformationDataSet.TaxInformationRow> GetTaxInformationByEventRecordId(int cashId)
        {
            var taxInformationAdapter = new TaxInformationTableAdapter { Connection = SqlDbConnection };
            return taxInformationAdapter.GetDataByCashTransactionID(cashId);
        }

        /// <summary>
        /// Convert TaxInformation amounts to local currency. 
        /// Exchange rate stored as typed in. This will introduce a rounding error..
        /// </summary>
        protected void ConvertTaxInfoFromForeignToLocal(IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, int currencyTagRecordId)
        {
            // Multiplies TaxBasis, SubTotal and TaxTotal of each row in place by the tag rate,
            // rounded to 2 places: 10 at 0.75 becomes 7.50. A missing tag leaves the rows
            // unchanged.
            var currencyTag = GetForeignCurrencyTag(currencyTagRecordId);
            if (currencyTag == null)
            {
                return;
            }

            var exchangerate = (decimal)currencyTag.ExchangeRate;
            foreach (var row in taxInformationRows)
            {
                row.TaxBasis = Decimal.Round(row.TaxBasis*exchangerate, 2, MidpointRounding.AwayFromZero);
                row.SubTotal = Decimal.Round(row.SubTotal*exchangerate, 2, MidpointRounding.AwayFromZero);
                row.TaxTotal = Decimal.Round(row.TaxTotal*exchangerate, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Looks up a default account id in the company map; null when the setting is absent.
        /// </summary>
        private static int? GetDefaultAccountAccountId(DefaultAccountSettingType accountSettingType)
        {
            var accountType = (int)accountSettingType;

            return UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(accountType)
                       ? UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[accountType]
                       : (int?) null;
        }

        /// <summary>
        /// Rewrites a line type in two cases. For financial charges, debit-side windows become
        /// purchase income lines for bill charges and non-trade debit lines otherwise, and
        /// credit-side windows become invoice income lines for debit charges and non-trade credit
        /// lines otherwise. For pay-employee lines with a category, the category type selects an
        /// app-pay line type, and any other or unknown type becomes an app-pay liability line.
        /// Other lines keep the mapper's type.
        /// </summary>
        private void ReassignedEventLineType(CashTransactionDataSet.CashTransactionRow transactionLine, ref HuxleyEventLineType huxleyLineType)
        {
            var eType = (PremierWindowOwner)transactionLine.EntryWindow;
            var source = (PremierSourceJournal)transactionLine.SourceJournal;

            // Financial charges do not need line number to work out their type
            if (((eType == PremierWindowOwner.DebitFC) || (eType == PremierWindowOwner.Bill)))
            {
                huxleyLineType = _isFinancialChargeLine ? 
                    ((source == PremierSourceJournal.BillFinCharge) ? HuxleyEventLineType.PurchaseIncomeLine : HuxleyEventLineType.NonTradeDebitLine) : huxleyLineType;
            }
            if (((eType == PremierWindowOwner.CreditFC) || (eType == PremierWindowOwner.Invoice)))
            {
                huxleyLineType = _isFinancialChargeLine ? 
                    ((source == PremierSourceJournal.DebitFinCharge) ? HuxleyEventLineType.InvoiceIncomeLine : HuxleyEventLineType.NonTradeCreditLine) : huxleyLineType;
            }

            // Payroll Line migration
            if (eType == PremierWindowOwner.PayEmployee && !transactionLine.IsPayrollCategoryRecordIdNull())
            {
                var telumCategoryId = 0;
                if (UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap.ContainsKey(transactionLine.PayrollCategoryRecordId))
                {
                    telumCategoryId = UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap[transactionLine.PayrollCategoryRecordId];
                }
                switch (telumCategoryId)
                {
                    case (int)PayrollCategoryType.HourlyWages:
                        huxleyLineType = HuxleyEventLineType.AppPayHourlyWagesLine;
                        return;
                    case (int)PayrollCategoryType.Deduction:
                        huxleyLineType = HuxleyEventLineType.AppPayDeductionLine;
                        return;
                    case (int)PayrollCategoryType.Superannuation:
                        huxleyLineType = HuxleyEventLineType.AppPaySuperannuationLine;
                        return;
                    case (int)PayrollCategoryType.PAYGTax:
                        huxleyLineType = HuxleyEventLineType.AppPayPAYGTaxLine;
                        return;
                    case (int)PayrollCategoryType.FringeBenefitTax:
                        huxleyLineType = HuxleyEventLineType.AppPayFringeBenefitTaxLine;
                        return;
                    case (int)PayrollCategoryType.Expenses:
                        huxleyLineType = HuxleyEventLineType.AppPayExpenseLine;
                        return;
                    case (int)PayrollCategoryType.LinkedHourlyWages:
                        huxleyLineType = HuxleyEventLineType.AppPayAccruedLine;
                        return;
                    case (int)PayrollCategoryType.Allowance:
                        huxleyLineType = HuxleyEventLineType.AppPayAllowanceLine;
                        return;
                }
                huxleyLineType = HuxleyEventLineType.AppPayLiabilityLine;
            }
        }

        /// <summary>
        /// Applies the financial-charge event types: bill-side charges become applied purchase
        /// credit memos or debit memos, invoice-side charges applied sale debit memos or credit
        /// memos. Applied memo types get applied amounts equal to the signed line amount, zero
        /// allocated amounts and a cash origin. Outside financial charges the type stays as mapped
        /// and the working amounts stay 0.
        /// </summary>
        private void ReassignedEventType(CashTransactionDataSet.CashTransactionRow transactionLine, ref HuxleyEventType huxleyType, ref BusinessEventAutoInsertDataSet.BusinessEventRow eventRow)
        {
            var eType = (PremierWindowOwner) transactionLine.EntryWindow;
            var source = (PremierSourceJournal)transactionLine.SourceJournal;

            // Business specific settings with financial charge.

            decimal eventAmount = default;
            decimal eventForeignAmount = default;

            if (_isFinancialChargeLine)
            {
                bool isInclusiveLine = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.IsTaxInclusive);

                // Negated for default-credit windows, then again for inclusive lines; a CreditFC
                // line of 20 on a debit finance-charge journal becomes -20.
                eventAmount = IsDefaultCredit(transactionLine) ? -transactionLine.Amount : transactionLine.Amount;
                eventAmount = isInclusiveLine ? -eventAmount : eventAmount;
                if (!transactionLine.IsCurrencyTagRecordIdNull())
                {
                    eventForeignAmount = IsDefaultCredit(transactionLine) ? -transactionLine.AmountForeign : transactionLine.AmountForeign;
                    eventForeignAmount = isInclusiveLine ? -eventForeignAmount : eventForeignAmount;
                }
            }

            // Financial charges do not need line number to work out their type
            if (eType == PremierWindowOwner.DebitFC || eType == PremierWindowOwner.Bill)
            {
                huxleyType = _isFinancialChargeLine ?
                    (source == PremierSourceJournal.BillFinCharge ? HuxleyEventType.AppliedPurchaseCreditMemo : HuxleyEventType.DebitMemo) : huxleyType;

                if (HuxleyEventType.AppliedPurchaseCreditMemo == huxleyType)
                {
                    eventRow.AppliedAmount = eventAmount;
                    eventRow.AppliedAmountForeign = eventForeignAmount;
                    eventRow.AllocatedAmount = decimal.Zero;
                    eventRow.AllocatedAmountForeign = decimal.Zero;
                    eventRow.PurchaseOrigin = (int)PremierModule.Cash;
                }
            }
            if (eType == PremierWindowOwner.CreditFC || eType == PremierWindowOwner.Invoice)
            {
                huxleyType = _isFinancialChargeLine ?
                    (source == PremierSourceJournal.DebitFinCharge ? HuxleyEventType.AppliedSaleDebitMemo : HuxleyEventType.CreditMemo) : huxleyType;

                if (HuxleyEventType.AppliedSaleDebitMemo == huxleyType)
                {
                    eventRow.AppliedAmount = eventAmount;
                    eventRow.AppliedAmountForeign = eventForeignAmount;
                    eventRow.AllocatedAmount = decimal.Zero;
                    eventRow.AllocatedAmountForeign = decimal.Zero;
                    eventRow.SaleOrigin = (int)PremierModule.Cash;
                }
            }
        }

        // Avoid confusion between electronic payment source and payment completed via bank transfer or electronic characteristics
        protected bool HasElectronicLine()
        {
            // True when any line of the current set is electronic by its bit or by posting to the
            // electronic payments account.
            return _cashTransactionSet.Any(IsElectonricTransaction);
        }

        protected bool IsPaymentType(HuxleyEventType rowType)
        {
            // Payment types whose electronic state is derived from their lines.
            return (HuxleyEventType.NonTradePayment == rowType || HuxleyEventType.ReceiveMoney == rowType ||
                HuxleyEventType.ReceivePayment == rowType || HuxleyEventType.InternalPayEmployeeAppPayOnly == rowType ||
                HuxleyEventType.InternalPayEmployeeWithPayLiability == rowType || HuxleyEventType.InternalPayEmployeeAndPayLiability == rowType);
        }

        private bool IsCurrentEarningsTransaction()
        {
            var retainedEarningsAcctId = GetDefaultAccountAccountId(DefaultAccountSettingType.RetainedEarnings);

            foreach (var transactionLine in _cashTransactionSet)
            {
                var hasRetainedEarnings = false;
                if (transactionLine.SourceWindow != (short) PremierWindowOwner.None)
                {
                    return false;
                }
                if (!transactionLine.IsAccountRecordIdNull() && retainedEarningsAcctId.HasValue)
                {
                    hasRetainedEarnings = (retainedEarningsAcctId.Value == transactionLine.AccountRecordId);
                }

                if (hasRetainedEarnings)
                {
                    return true;
                }
            }
            return false;
        }

        protected bool IsEventElectronicallyProcessed()
        {
            // True when any line is electronic or Visa and has reached Processed.
            return _cashTransactionSet.Any(IsElectronicallyProcessed);
        }

        //Used to retrieve Electronic Payment bank account
        private static bool IsElectonricTransaction(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            var hasElectronic = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.ElectronicLine);

            // -1 marks a missing electronic payments account so the account comparison is skipped.
            var id = _electronicPaymentsAcctId.GetValueOrDefault(-1);
            if (!hasElectronic && !transactionLine.IsAccountRecordIdNull() && (-1 != id))
            {
                hasElectronic = (id == transactionLine.AccountRecordId);
            }

            return hasElectronic;
        }

        private static bool IsElectronicallyProcessed(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            var hasElectronic = IsElectonricTransaction(transactionLine);

            // Electronic and Visa lines count as processed from the Processed status upward; other
            // lines never count.
            if (hasElectronic || transactionLine.EntryWindow == (int)PremierWindowOwner.Visa)
            {
                hasElectronic = transactionLine.DepositStatus >= (int)PremierDepositStatusType.Processed;
            }

            return hasElectronic;
        }

        protected bool HasDepositLine()
        {
            // True when any line of the current set is a deposit line.
            return _cashTransactionSet.Any(IsDepositTransaction);
        }

        protected bool IsEventDeposited()
        {           
            // True when any deposit line of the current set has reached Processed.
            return _cashTransactionSet.Any(IsDeposited);
        }

        protected bool HasTimeSheetEntryTransaction()
        {
            // True when any line of the current set has timesheet entries in the helper map.
            return _cashTransactionSet.Any(row => UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap.ContainsKey(row.RecordID));
        }

        //Used to determine if deposited or electronically cleared
        private static bool IsDepositTransaction(CashTransactionDataSet.CashTransactionRow transactionLine)
        {   
            // Use Deposit status for Visa spend entries            
            var eType = (PremierWindowOwner) transactionLine.EntryWindow;
            // Bank entry and Visa lines never count as deposit lines; others do by the deposit bit
            // or by posting to undeposited funds.
            if ((PremierWindowOwner.BankENTRY == eType) || (PremierWindowOwner.Visa == eType))
            {
                return false;
            }

            var isLineCleared = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashTransactionBitField.BankDepositLine);
            var id = _undepositedFundsAcctId.GetValueOrDefault(-1);
            if (!isLineCleared && !transactionLine.IsAccountRecordIdNull() && (-1 != id))
            {
                isLineCleared = (id == transactionLine.AccountRecordId);
            }
            return isLineCleared;
        }

        private static bool IsDeposited(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // A deposit line counts as deposited from the Processed status upward.
            bool isLineCleared = IsDepositTransaction(transactionLine);
            if (isLineCleared)
            {
                isLineCleared = transactionLine.DepositStatus >= (int)PremierDepositStatusType.Processed;
            }
            return isLineCleared;
        }

        private static bool IsFinancialChargeLine(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            bool isFinancialCharge = false;
            var firstCashLine = GetFirstCashRowFromSet(cashTransactionSet);
            var secondCashLine = GetSecondCashRowFromSet(cashTransactionSet);

            var count = cashTransactionSet.Count();

            var eType = (PremierWindowOwner)firstCashLine.EntryWindow;
            if (eType != PremierWindowOwner.CreditFC && eType != PremierWindowOwner.DebitFC &&
                eType != PremierWindowOwner.Invoice && eType != PremierWindowOwner.Bill)
            {
                return false;
            }

            var source = (PremierSourceJournal)firstCashLine.SourceJournal;
            if ((int)source != secondCashLine.SourceJournal)
            {
                return false;
            }

            if ((source != PremierSourceJournal.DebitFinCharge && source != PremierSourceJournal.BillFinCharge) || 2 != count)
            {
                return false;
            }

            if (source == PremierSourceJournal.DebitFinCharge)  // isCredit
            {
                if (!UpgradeVersionLegacyToV1Helper.PurgeEntireInvoiceDate.HasValue)
                {
                    isFinancialCharge = firstCashLine.IsInvoiceRecordIdNull() && secondCashLine.IsInvoiceRecordIdNull();
                }
                else
                {
                    isFinancialCharge = firstCashLine.IsInvoiceRecordIdNull() &&
                                          secondCashLine.IsInvoiceRecordIdNull() &&
                                        (firstCashLine.TransDate > UpgradeVersionLegacyToV1Helper.PurgeEntireInvoiceDate.GetValueOrDefault(DateUtility.TodayForServices()) ||
                                        (_lateChargesSalesAcctId.HasValue && firstCashLine.AccountRecordId == _lateChargesSalesAcctId.GetValueOrDefault(0)));
                }
            }
            else if (source == PremierSourceJournal.BillFinCharge)
            {
                if (!UpgradeVersionLegacyToV1Helper.PurgeEntireBillDate.HasValue)
                {
                    isFinancialCharge = firstCashLine.IsInvoiceRecordIdNull() && secondCashLine.IsInvoiceRecordIdNull();
                }
                else
                {
                    isFinancialCharge = firstCashLine.IsInvoiceRecordIdNull() &&
                                          secondCashLine.IsInvoiceRecordIdNull() &&
                                        (firstCashLine.TransDate > UpgradeVersionLegacyToV1Helper.PurgeEntireBillDate.GetValueOrDefault(DateUtility.TodayForServices()) ||
                                        (_lateChargesPurchasesAcctId.HasValue && firstCashLine.AccountRecordId == _lateChargesPurchasesAcctId.GetValueOrDefault(0)));
                }
            }
            return isFinancialCharge;
        }

        /// <summary>
        /// Disposes the base first, then the adapters and table handles on an explicit dispose, and
        /// drops the entitlement cache so a later access would reload it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _businessEventTableAdaptor.Dispose();
                _businessEventLineTableAdaptor.Dispose();
                _eventPropertyTableAdapter.Dispose();
                _paymentDetailTableAdapter.Dispose();

                _businessEventTableHandle.Dispose();
                _businessEventLineTableHandle.Dispose();
                _termsTableHandle.Dispose();
                _empPrEventLineTableAdapter.Dispose();
                _empPrEventLineTableHandle.Dispose();
                _timeSheetEntryTransactionTableAdapter.Dispose();
                _timeSheetEntryTransactionLineTableAdapter.Dispose();
                _payLiabilityDetailsTableAdapter.Dispose();
                _payLiabilityDetTableHandle.Dispose();
                _empPrEventLineJobAllocationTableAdapter.Dispose();
                _employeePaymentEventTimeAllocationTableAdapter.Dispose();
                
                if (_employeeEntitlementCategory != null)
                {
                    _employeeEntitlementCategory.Clear();
                    _employeeEntitlementCategory = null;
                }
            }
        }

        /// <summary>
        /// Saves a header and its lines and returns the header id; a null header gives null and
        /// saves nothing. The header is added to the loaded table, the identity helper runs for the
        /// table, and a fresh adapter inserts it; a still-negative RecordID means the in-memory id
        /// was not replaced, so the row is re-read through MigrateStepHelpers.SelectIdentity.
        /// Pay-with-liability events save lines one at a time to pair them with liability details;
        /// other events save all lines in one update.
        /// </summary>
        protected int? MigrateEvent(BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent,
            IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLines
            , Dictionary<int, decimal> payLiabilityList)
        {
            int? eventId = null;
            if (businessEvent != null)
            {
                //Insert into BusinessEventTable
                _businessEventTableHandle.Target.Rows.Add(businessEvent);
                // There is no TableMappings setting for BusinessEvent table adapter, its auto generated.
                MigrateStepHelpers.UpdateIdentityForTable("BusinessEvent", _businessEventTableAdaptor.Connection);

                _businessEventTableAdaptor = new BusinessEventTableAdapter { Connection = SqlDbConnection };
                _businessEventTableAdaptor.Update(businessEvent);

                if (businessEvent.RecordID < 0)
                {
                    businessEvent = _businessEventTableAdaptor.GetDataBy(MigrateStepHelpers.SelectIdentity(SqlDbConnection)).FirstOrDefault();
                }
                eventId = businessEvent.RecordID;

                // An event without lines is kept and logged; its id is still returned.
                if (!businessEventLines.Any())
                {
                    UpgradeLogging.WarningList.Add("No Event lines available for BusinessEventID " + eventId);
                    return eventId;
                }

                if ((int)HuxleyEventType.InternalPayEmployeeWithPayLiability != businessEvent.Type)
                {
                    // Lines of ordinary events point only to their parent event.
                    businessEventLines.ForEach(r =>
                    {
                        r.ParentBusinessEventId = eventId.Value;
                    });

                    businessEventLines.ForEach(r => _businessEventLineTableHandle.Target.Rows.Add(r));
                    // There is no TableMappings setting for BusinessEventLine table adapter, its auto generated.
                    MigrateStepHelpers.UpdateIdentityForTable("BusinessEventLine", _businessEventTableAdaptor.Connection);

                    _businessEventLineTableAdaptor = new BusinessEventLineTableAdapter { Connection = SqlDbConnection };
                    _businessEventLineTableAdaptor.Update(businessEventLines.ToArray());
                }
                else
                {                   
                    businessEventLines.ForEach(r =>
                    {
                        r.ParentBusinessEventId = eventId.Value;
                    });

                    // Pay-with-liability lines also use their own event as the original event.
                    businessEventLines.ForEach(r =>
                    {
                        r.OriginalEventId = eventId.Value;
                    });                    

                    businessEventLines.ForEach(r => _businessEventLineTableHandle.Target.Rows.Add(r));
                    // There is no TableMappings setting for BusinessEventLine table adapter, its auto generated.
                    MigrateStepHelpers.UpdateIdentityForTable("BusinessEventLine", _businessEventTableAdaptor.Connection);

                    _businessEventLineTableAdaptor = new BusinessEventLineTableAdapter { Connection = SqlDbConnection };
                    //Put event line migration before event line pay liability migration
                    var payLiabilityDets = new List<PayLiabilityDetailsDataSet.PayLiabilityDetailsRow>();
                    foreach (var businessEventLine in businessEventLines)
                    {
                        var empPrEvent = businessEventLine;
                        // The position of this line in the list decides which liability pair it
                        // takes.
                        var plIndex = businessEventLines.ToList().IndexOf(empPrEvent);
                        _businessEventLineTableAdaptor.Update(empPrEvent);
                        // Each saved line is re-read through the identity to get the database id
                        // used as ParentBusinessEventLineId.
                        empPrEvent = _businessEventLineTableAdaptor.GetDataBy(MigrateStepHelpers.SelectIdentity(_businessEventTableAdaptor.Connection)).FirstOrDefault();
                        var empPrEventLineId = empPrEvent.RecordID;
                        //Map out Payment Id and event line id
                        //BnOrder will never be lower than this index

                        if (payLiabilityList.Count > 0 && plIndex < payLiabilityList.Count)
                        {
                            // The pair at the same position supplies the paid payroll line and its
                            // amount; lines beyond the number of pairs get no detail, so three
                            // lines with two pairs give details for the first two. The payroll
                            // line must already be in the static map that MigratePayrollEvent
                            // fills, or the indexer throws KeyNotFoundException.
                            var listItem = payLiabilityList.ElementAtOrDefault(plIndex);
                            var payDetail = _payLiabilityDetTableHandle.Target.NewPayLiabilityDetailsRow();

                            payDetail.EmployeePaymentEventLineId = listItem.Key;
                            payDetail.EmployeePaymentEventId = _employeePaymentLineIdEventIdMap[listItem.Key];
                            payDetail.ParentBusinessEventLineId = empPrEventLineId;
                            //substitute this line amount for the corresponding laibility line amount
                            payDetail.Amount = listItem.Value;
                            payLiabilityDets.Add(payDetail);
                        }
                    }
                    // All details are added and saved in one update after the lines.
                    payLiabilityDets.ForEach(r => _payLiabilityDetTableHandle.Target.Rows.Add(r));
                    _payLiabilityDetailsTableAdapter.Update(payLiabilityDets.ToArray());
                }
            }
            return eventId;
        }

        /// <summary>
        /// Saves a pay-only header and its payroll lines and returns the header id. The header is
        /// saved as in MigrateEvent; allocation rows and banking text then move to the new id when
        /// _prEventAllocId is set. Payroll lines get the event id and are saved with identity
        /// insert on, so they keep their cash record ids, and each id is mapped to the event in the
        /// static map read by liability and superannuation lines.
        /// </summary>
        protected int? MigratePayrollEvent(BusinessEventAutoInsertDataSet.BusinessEventRow businessEvent, IEnumerable<EmployeePaymentEventLineDataSet.EmployeePaymentEventLineRow> prEventLines)
        {
            int? eventId = null;
            if (businessEvent != null)
            {
                //Insert into BusinessEventTable
                _businessEventTableHandle.Target.Rows.Add(businessEvent);
                // There is no TableMappings setting for BusinessEvent table adapter, its auto generated.
                MigrateStepHelpers.UpdateIdentityForTable("BusinessEvent", _businessEventTableAdaptor.Connection);

                _businessEventTableAdaptor = new BusinessEventTableAdapter { Connection = SqlDbConnection };
                _businessEventTableAdaptor.Update(businessEvent);

                if (businessEvent.RecordID < 0)
                {
                    businessEvent = _businessEventTableAdaptor.GetDataBy(MigrateStepHelpers.SelectIdentity(SqlDbConnection)).FirstOrDefault();
                }
                eventId = businessEvent.RecordID;
                
                if(_prEventAllocId.HasValue)
                {
                    UpdateEmployeePayEventAllocation(eventId.Value, _prEventAllocId.GetValueOrDefault());
                    // Runs after the allocation update so it finds allocation rows by the new
                    // event id.
                    UpdateStatementTextEmployeePayEventAlloc(eventId.Value, businessEvent.Text01);
                }

                // The enabler keeps identity insert on for the payroll line table only inside this
                // block.
                using (new AutoIdentityInsertEnabler(_employeePayEventLineTableName, SqlDbConnection))
                {                   

                    prEventLines.ForEach(r => { r.EmployeePaymentEventId = eventId.Value; });

                    prEventLines.ForEach
                        (r => _empPrEventLineTableHandle.Target.Rows.Add(r));

                    //Do mapping when we load the lines.
                    prEventLines.ForEach
                        (r => _employeePaymentLineIdEventIdMap.Add(r.RecordID, eventId.Value));

                    // The mapping above uses Dictionary.Add, which throws if a payroll line id was
                    // already mapped in this run.
                    MigrateStepHelpers.UpdateIdentityForTable(_employeePayEventLineTableName, _empPrEventLineTableAdapter.Connection);

                    _empPrEventLineTableAdapter = new EmployeePaymentEventLineTableAdapter{ Connection = SqlDbConnection };
                    _empPrEventLineTableAdapter.Update(prEventLines.ToArray());
                }
            }
            return eventId;
        }

        private void UpdateEmployeePayEventAllocation(int eventId, int allocId)
        {
            var strQuery = string.Format("UPDATE EmployeePaymentEventAllocation SET {0}={1} WHERE EmployeePaymentEventId={2}", "EmployeePaymentEventId", eventId, allocId);
            HuxleySQLAccess.ExecuteScalar(_sqlConnection, strQuery);
        }

        /// <summary>
        /// Copies a statement text into Detail1 of every banking detail row used by allocation rows
        /// of the given event id; the id arrives in the parameter named allocId.
        /// </summary>
        private void UpdateStatementTextEmployeePayEventAlloc(int allocId, string statement)
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.Append("UPDATE BankingDetails SET Detail1 = @Statement WHERE RecordID in ");
            queryBuilder.Append("(SELECT Distinct BankingDetailsId FROM EmployeePaymentEventAllocation WHERE EmployeePaymentEventId= @AllocId )");

            using (SqlCeCommand sqlCommand = new SqlCeCommand())
            {

                sqlCommand.Parameters.Add(new SqlCeParameter("Statement", statement));
                sqlCommand.Parameters.Add(new SqlCeParameter("AllocId", allocId));
                sqlCommand.CommandText = queryBuilder.ToString();
                sqlCommand.Connection = _sqlConnection;
                sqlCommand.ExecuteScalar();
            }
 
        }



        //Insert Payment Methods
        private int? InsertPaymentDetails(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            if (!UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Any()) return null;

            int? paymentMethodId;
            if (!transactionLine.IsPaymentMethodRecordIdNull())
            {
                if (!UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Contains(transactionLine.PaymentMethodRecordId))
                {
                    return null;
                }
                paymentMethodId = transactionLine.PaymentMethodRecordId;
            }
            else
            {
                return null;
            }

            int? memoLineId = null;
            string drawer = string.Empty;
            string bsb = string.Empty;
            string accountNumber = string.Empty;
            string accountName = string.Empty;
            string title = string.Empty;
            string walletId = string.Empty;
            string alias = string.Empty;
            string lastDigits = string.Empty;
            if (!transactionLine.IsMemoRecordIdNull())
            {
                memoLineId = transactionLine.MemoRecordId;
            }

            // Bank fields are read from the header memo; without a memo all of them stay empty.
            if (memoLineId != null)
            {
                drawer = MemoData.GetMemo6(memoLineId.Value);
                var accNumberEncrypted = MemoData.GetMemo3(memoLineId.Value);
                bsb = MemoData.GetMemo4(memoLineId.Value);
                accountName = MemoData.GetMemo10(memoLineId.Value);
                title = MemoData.GetMemo11(memoLineId.Value);
                walletId = MemoData.GetMemo12(memoLineId.Value);
                alias = MemoData.GetMemo9(memoLineId.Value);
                accountNumber = MemoData.GetMemo5(memoLineId.Value);

                // Using Premier Decryption
                var decryption = new PremierDecryption();
                // Memo 3 holds an encrypted account number; only its decrypted form feeds
                // lastDigits, while accountNumber stores memo 5 as is.
                var accNo = decryption.DecryptString(accNumberEncrypted);

                accNo = accNo.Trim();
                var accountLength = accNo.Length;
                lastDigits = accNo;

                // Keeps the last four characters of the trimmed number: '12345678' gives '5678',
                // while '1234' or shorter is kept whole.
                if (!string.IsNullOrEmpty(accNo) && accountLength > 4)
                {
                    lastDigits = accNo.Substring(accountLength - 4);
                }
            }
            
            // Migrate into PaymentDetail table and return id
            return _paymentDetailTableAdapter.InsertNewRow(paymentMethodId.Value, drawer, bsb, accountName,
                title, walletId, alias, accountNumber, lastDigits);
        }

        protected TermsAutoInsertDataSet.TermRow GetTermsTableRowById(int recordId)
        {
            // Searches the terms table loaded at initialisation; null when the id is absent.
            return _termsTableHandle.Target.FindByRecordID(recordId);
        }

        protected int InsertTermsRow(TermsAutoInsertDataSet.TermRow termsRow)
        {
            // Inserting and id generation are left to MigrateStepHelpers.
            return MigrateStepHelpers.InsertTermsRow(termsRow, SqlDbConnection);
        }

        protected int? GetCardTermsId(int cardId, bool isCustomer)
        {
            // Customers read terms from their selling details, suppliers from their buying
            // details; null when missing.
            var obj = isCustomer ?
                HuxleySQLAccess.ExecuteScalar(_sqlConnection, string.Format("SELECT TermsId FROM CustomerSellingDetails WHERE CustomerId = {0}", cardId)) :
                HuxleySQLAccess.ExecuteScalar(_sqlConnection, string.Format("SELECT TermsId FROM SupplierBuyingDetails WHERE SupplierId = {0}", cardId));
            return (obj == null || DBNull.Value == obj) ? (int?)null : Convert.ToInt32(obj);
        }

        /// <summary>
        /// Inserts time allocations for a saved payroll event: each timesheet entry of each line
        /// gives a row with the timesheet id and no activity id, each activity entry a row with the
        /// activity id and no timesheet id, both with the hours paid.
        /// </summary>
        protected void InsertEmployeePaymentEventTimeAllocation(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, int eventId)
        {
            foreach (var transactionLine in cashTransactionSet)
            {
                List<TimeSheetEntry> entries;
                if (UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap.TryGetValue(transactionLine.RecordID,
                    out entries))
                {
                    entries.ForEach(t =>
                    {
                        _employeePaymentEventTimeAllocationTableAdapter.Insert(
                        eventId,
                        t.RecordId,
                        null,
                        t.HoursPaid);
                    });
                    
                }

                List<ActivityEntry> actE;
                if (UpgradeVersionLegacyToV1Helper.CashEventActivityTransMap.TryGetValue(transactionLine.RecordID,
                    out actE))
                {
                    actE.ForEach(a =>
                    {
                        _employeePaymentEventTimeAllocationTableAdapter.Insert(
                        eventId,
                        null,
                        a.RecordId,
                        a.HoursPaid);
                    });
                   
                }
            }
        }

        /// <summary>
        /// Inserts a timesheet transaction header, then one line per timesheet entry of every line
        /// in the current set under the value Insert returned, and returns that value.
        /// </summary>
        protected int InsertTimeSheetEntryTransaction(string memo, DateTime date)
        {
            int tsTransId = _timeSheetEntryTransactionTableAdapter.Insert(memo, date);
            foreach (var row in _cashTransactionSet)
            {
                if (UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap.ContainsKey(row.RecordID))
                {
                    foreach (var entry in UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap[row.RecordID])
                    {
                        this.InsertTimeSheetEntryTransactionLine(tsTransId, entry.RecordId, entry.HoursPaid);
                    }
                }
            }
            return tsTransId;
        }

        protected void InsertTimeSheetEntryTransactionLine(int parentId, int entryId, decimal hoursPaid)
        {
            _timeSheetEntryTransactionLineTableAdapter.Insert(parentId, entryId, hoursPaid);
        }

        /// <summary>
        /// Loads the card row by id; null when none exists.
        /// </summary>
        protected CardDataSet.CardRow GetCardRowFromId(int cardId)
        {
            CardDataSet.CardDataTable dataTable = new CardDataSet.CardDataTable();
            string query = String.Format("SELECT * from Card WHERE RecordID = {0}", cardId);
            HuxleySQLAccess.GetData2(dataTable, _sqlConnection, query);
            return dataTable.FirstOrDefault();
        }

        /// <summary>
        /// Parent category of a linked hourly-wages category; null when none.
        /// </summary>
        protected int? GetLinkedEntitlementId(int catId)
        {
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection, string.Format("SELECT ParentPayrollCategoryId from LinkedPayrollCategoryMap where LinkedHourlyWagesPayrollCategoryId={0}", catId));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToInt32(obj);
            }
            return null;
        }

        protected void InsertEmployeePaymentEventFinancialLineJobAllocation(int empPrEventLineId, JCashRecordMap jCashRecordMap, int transactionId)
        {
            // Reimbursed state is checked per cash line and job before the allocation is inserted.
            bool reimbursed = GetJobReimbursedStatus(transactionId, jCashRecordMap.JobId);

            _empPrEventLineJobAllocationTableAdapter.Insert(empPrEventLineId, jCashRecordMap.JobId,
                jCashRecordMap.Amount, reimbursed);
        }

        /// <summary>
        /// Loads a tax code row by id; null when none.
        /// </summary>
        protected TaxCodeDataSet.TaxCodeRow GetTaxCodeRowById(int taxCodeId)
        {
            TaxCodeDataSet.TaxCodeDataTable dataTable = new TaxCodeDataSet.TaxCodeDataTable();
            string query = String.Format("SELECT * from TaxCode where RecordID={0}", taxCodeId);
            HuxleySQLAccess.GetData2(dataTable, _sqlConnection, query);
            return dataTable.FirstOrDefault();
        }

        /// <summary>
        /// Tax code id on a tax transaction; null when missing.
        /// </summary>
        protected int? GetTaxCodeIdFromTaxTransaction(int taxTransactionId)
        {
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection, string.Format("SELECT TaxCodeId from TaxTransaction where RecordID={0}", taxTransactionId));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToInt32(obj);
            }
            return null;
        }

        /// <summary>
        /// Sums one column over a tax transaction's components: isInclusive picks Amount, otherwise
        /// CalculatedTaxAmount, each with the Foreign suffix for multi-currency. SUM over no rows
        /// is NULL, which returns 0.
        /// </summary>
        protected decimal GetTotalTaxFromTaxTransactionComponent(int taxTransactionId, bool isInclusive, bool isMulticurrency)
        {
            var amount = isMulticurrency ? "AmountForeign" : "Amount";
            var calcAmount = isMulticurrency ? "CalculatedTaxAmountForeign" : "CalculatedTaxAmount";
            var colToUse = isInclusive ? amount : calcAmount;
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                string.Format("select SUM({1}) from TaxTransactionComponent where TaxTransactionId={0}", taxTransactionId, colToUse));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToDecimal(obj);
            }
            return 0;
        }

        protected decimal GetFirstTaxAmountFromTaxTransactionComponent(int taxTransactionId)
        {
            // Amount of one component row of the tax transaction, or 0 when none.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                string.Format("select TOP(1) Amount from TaxTransactionComponent where TaxTransactionId={0}", taxTransactionId));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToDecimal(obj);
            }
            return 0;
        }

        protected decimal GetFirstTaxAmountFromTaxTransactionComponent(int taxTransactionId, int taxCodeId)
        {
            // Amount of the newest component (highest RecordId) with the given tax code, or 0.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
               string.Format("select TOP(1) Amount from TaxTransactionComponent where TaxTransactionId={0} AND TaxCodeId={1} ORDER BY RecordId DESC", taxTransactionId, taxCodeId));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToDecimal(obj);
            }
            return 0;
        }

        protected int GetTaxTransactionComponentIdByTaxTransaction(int taxTransactionId)
        {
            // Id of one component of the tax transaction, or 0 when none.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                string.Format("select TOP(1) RecordID from TaxTransactionComponent where TaxTransactionId={0}", taxTransactionId));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToInt32(obj);
            }
            return 0;
        }

        protected int GetTaxTransactionComponentIdByTaxTransaction(int taxTransactionId, int taxCodeId)
        {
            // Id of the newest component with the given tax code, or 0.
            var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                string.Format("select TOP(1) RecordID from TaxTransactionComponent where TaxTransactionId={0} AND TaxCodeId={1} ORDER BY RecordId DESC", taxTransactionId, taxCodeId));
            if (obj != null && DBNull.Value != obj)
            {
                return Convert.ToInt32(obj);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when there is no tax information or no line has a tax transaction. Otherwise
        /// the lines' tax transaction ids are joined into a list such as '5,9,12', and the tax
        /// transaction of the newest component with the given tax code among them is returned, 0
        /// when none.
        /// </summary>
        protected int GetLastTaxTransactionIdByTaxCode(int taxCodeId, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, IEnumerable<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> businessEventLines)
        {
            if (!taxInformationRows.Any())
            {
                return 0;
            }
            IEnumerable<int> tTId = businessEventLines.Where(c => !c.IsTaxTransactionIdNull()).Select(b => b.TaxTransactionId);

            if (tTId.Any())
            {
                var taxTransactions = string.Empty;
                foreach (int i in tTId)
                {
                    taxTransactions += i.ToString();
                    taxTransactions += ",";
                }

                if (!string.IsNullOrEmpty(taxTransactions))
                {
                    taxTransactions = taxTransactions.Trim();
                    taxTransactions = taxTransactions.TrimEnd(',');

                    var obj = HuxleySQLAccess.ExecuteScalar(_sqlConnection,
                        string.Format("SELECT TOP(1) TaxTransactionId FROM TaxTransactionComponent WHERE TaxCodeId={0} AND TaxTransactionId in({1}) ORDER BY RecordId DESC", taxCodeId, taxTransactions));
                    if (obj != null && DBNull.Value != obj)
                    {
                        return Convert.ToInt32(obj);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Rewrites the tax basis of a tax transaction's components from the final line amount.
        /// When the base task forbids basis updates, only positive-or-negated components get their
        /// calculated tax recomputed from their existing basis. Otherwise the basis is derived from
        /// the amount, made tax exclusive when isInclusive is true and the code is neither basis
        /// nor none, and written to every component.
        /// </summary>
        private void UpdateTaxTransactionTaxBasis(int? taxTransactionId, decimal eventAmount, bool isInclusive, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isMultiCurrency, decimal? exchangeRate)
        {
            if (taxTransactionId == null)
            {
                return;
            }
            var taxRows = GetTaxComponentRowByTaxTransactionId(taxTransactionId.Value).ToList();
            taxInformationRows = taxInformationRows.ToList();

            if (!taxRows.Any())
            {
                return;
            }

            if (!CanUpdateTaxBasis())
            {
                foreach (var taxRow in taxRows)
                {
                    // if tta.amount = +ve and tif.flag = true ...Positive or Negated
                    var componentTaxCodeId = taxRow.TaxCodeId;
                    // A component's tax information row is matched by tax code; only those with
                    // the positive-or-negated bit are recalculated.
                    var taxInformationRow =
                        taxInformationRows.FirstOrDefault(c => c.TaxCodeRecordId == componentTaxCodeId);
                    if (taxInformationRow != null && DataConversionUtility.GetBooleanFromBitFields(taxInformationRow.Tif, (int)TaxInformationBitField.IsPositiveNegated))
                    {
                        var id = taxRow.RecordID;
                        // The rate is stored as a percentage, so 10 becomes 0.10 for the
                        // calculator.
                        var calculator = new SimpleTaxCalculator(((decimal)taxRow.Rate / 100), taxRow.Threshold);
                        var amount = calculator.CalculateTax(taxRow.TaxBasisAmount);

                        var updateComponent = new StringBuilder();
                        updateComponent.Append("UPDATE TaxTransactionComponent SET CalculatedTaxAmount = @CalculatedTaxAmount WHERE RecordID = @RecordID");

                        using (SqlCeCommand sqlCommand = new SqlCeCommand())
                        {
                            sqlCommand.Parameters.Add(new SqlCeParameter("CalculatedTaxAmount", amount));
                            sqlCommand.Parameters.Add(new SqlCeParameter("RecordID", id));
                            sqlCommand.CommandText = updateComponent.ToString();
                            sqlCommand.Connection = _sqlConnection;
                            sqlCommand.ExecuteScalar();
                        }
                    }
                }
                return;
            }

            //NOTE: TaxCodeDataSet query will never return null as calling method is dependant on TC existing in same TransLoad call.
            //Find tax code
            var taxCodeId = GetTaxCodeIdFromTaxTransaction(taxTransactionId.Value);
            // No tax code, no code row or a code of type None leaves the components unchanged.
            if (taxCodeId == null)
            {
                return;
            }
            var taxCodeRow = GetTaxCodeRowById(taxCodeId.Value);
            if (taxCodeRow == null || (int)TaxCodeType.None == taxCodeRow.TaxCodeType)
            {
                // Migration not required
                return;
            }

            var taxBasisAmount = eventAmount;
            decimal taxBasisAmountFor = default;
            //Exclusive amount on line should incl all other tax components
            if ((int)TaxCodeType.Exclusive == taxCodeRow.TaxCodeType && isInclusive)
            {
                // Amount may be inclusive of other taxes, so get total tax to find exclusive amount.
                var amount = eventAmount + GetConsolidatedAmount(taxTransactionId.Value);
                // Exclusive codes add back the consolidated tax of the transaction before taking
                // the exclusive amount.
                taxBasisAmount = GetTaxExclusiveAmount(taxCodeId.Value, amount, 1, true, taxInformationRows);
            }
            else if ((int)TaxCodeType.Basis != taxCodeRow.TaxCodeType && (int)TaxCodeType.None != taxCodeRow.TaxCodeType && isInclusive)
            {
                // Other taxing codes add the component total, Amount when the line amount is
                // non-zero and calculated tax otherwise, negated for codes with a negative rate,
                // and then take the exclusive amount.
                var isNegativeTaxCode = GetTaxRateWithSign(taxCodeRow) < 0;
                var totalAmount = GetTotalTaxFromTaxTransactionComponent(taxTransactionId.Value, 0.0m != eventAmount,
                    isMultiCurrency);
                totalAmount = isNegativeTaxCode ? -totalAmount : totalAmount;

                var amount = eventAmount + totalAmount;
                taxBasisAmount = GetTaxExclusiveAmount(taxCodeId.Value, amount, 1, true, taxInformationRows);
            }

            if (isMultiCurrency)
            {
                // With a currency the basis is a foreign amount and its local value uses the tag
                // rate: basis 100 at 0.75 stores TaxBasisAmount 75.00 and TaxBasisAmountForeign
                // 100. Without a currency TaxBasisAmount gets the basis and the foreign column 0.
                taxBasisAmountFor = Decimal.Round(taxBasisAmount * exchangeRate.GetValueOrDefault(), 2,
                    MidpointRounding.AwayFromZero);
            }

            //Get comp id
            foreach (var taxRow in taxRows)
            {
                // if tta.amount = +ve and tif.flag = true ...Positive or Negated
                var componentTaxCodeId = taxRow.TaxCodeId;
                var taxInformationRow = taxInformationRows.FirstOrDefault(c => c.TaxCodeRecordId == componentTaxCodeId);
                var multiPositiveNegatedTax = (taxInformationRow != null && DataConversionUtility.GetBooleanFromBitFields(taxInformationRow.Tif,
                            (int)TaxInformationBitField.IsPositiveNegated));
                var id = taxRow.RecordID;


                // Positive-or-negated components also get their calculated tax from the new basis,
                // using the foreign basis when a currency applies.
                if (multiPositiveNegatedTax)
                {
                    var calculator = new SimpleTaxCalculator(((decimal)taxRow.Rate / 100), taxRow.Threshold);
                    var amount = calculator.CalculateTax(taxBasisAmount);

                    var update = new StringBuilder();
                    update.Append("UPDATE TaxTransactionComponent SET TaxBasisAmount = @TaxBasisAmount, TaxBasisAmountForeign = @TaxBasisAmountForeign,  CalculatedTaxAmount = @CalculatedTaxAmount WHERE RecordID = @RecordID");

                    using (SqlCeCommand sqlCommand = new SqlCeCommand())
                    {
                        sqlCommand.Parameters.Add(new SqlCeParameter("TaxBasisAmountForeign", isMultiCurrency ? taxBasisAmount : 0));
                        sqlCommand.Parameters.Add(new SqlCeParameter("TaxBasisAmount", isMultiCurrency ? taxBasisAmountFor : taxBasisAmount));
                        sqlCommand.Parameters.Add(new SqlCeParameter("CalculatedTaxAmount", amount));
                        sqlCommand.Parameters.Add(new SqlCeParameter("RecordID", id));
                        sqlCommand.CommandText = update.ToString();
                        sqlCommand.Connection = _sqlConnection;
                        sqlCommand.ExecuteScalar();
                    }
                }
                else
                {
                    var update = new StringBuilder();
                    update.Append("UPDATE TaxTransactionComponent SET TaxBasisAmount = @TaxBasisAmount, TaxBasisAmountForeign = @TaxBasisAmountForeign WHERE RecordID = @RecordID");

                    using (SqlCeCommand sqlCommand = new SqlCeCommand())
                    {
                        sqlCommand.Parameters.Add(new SqlCeParameter("TaxBasisAmountForeign", isMultiCurrency ? taxBasisAmount : 0));
                        sqlCommand.Parameters.Add(new SqlCeParameter("TaxBasisAmount", isMultiCurrency ? taxBasisAmountFor : taxBasisAmount));
                        sqlCommand.Parameters.Add(new SqlCeParameter("RecordID", id));
                        sqlCommand.CommandText = update.ToString();
                        sqlCommand.Connection = _sqlConnection;
                        sqlCommand.ExecuteScalar();
                    }
                }                
            }
        }

        /// <summary>
        /// Inserts a string company property, or updates the value of every row with that name when
        /// insertRow is false.
        /// </summary>
        private void MigrateCompanyProperty(string propertyString, string propertyValue, bool insertRow = true)
        {

            var queryBuilder = new StringBuilder();
            if (insertRow)
            {
                queryBuilder.Append("INSERT into CompanyProperty (Type, Name, ValueString) ");
                queryBuilder.Append("VALUES (@Type, @Name, @ValueString)");
            }
            else
            {
                queryBuilder.Append("UPDATE CompanyProperty SET ValueString = @ValueString");
                queryBuilder.Append(" WHERE Name = @Name");
            }

            using (SqlCeCommand sqlCommand = new SqlCeCommand())
            {
                if (insertRow)
                {
                    sqlCommand.Parameters.Add(new SqlCeParameter("Type", (int) CompanyPropertyTypes.STRING));
                }
                sqlCommand.Parameters.Add(new SqlCeParameter("Name", propertyString));
                sqlCommand.Parameters.Add(new SqlCeParameter("ValueString", propertyValue));
              
                sqlCommand.CommandText = queryBuilder.ToString();
                sqlCommand.Connection = _sqlConnection;
                sqlCommand.ExecuteScalar();
            }
        }
    
    }
}
