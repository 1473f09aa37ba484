/*
 * Copies each legacy cash transaction row into the destination CashTransaction table. From the
 * same rows it builds account register totals, opening balance changes, financial charge records
 * and monthly payroll totals. Migrate first loads default accounts, an account lookup, a default
 * location and the employee payment allocations; the allocation identity map remaps each row's
 * bank detail. In the row loop, foreign-currency sets are converted, merged or skipped whole, and
 * account lines update monthly or 13th-period register rows. Afterwards SQL patches adjust entry
 * windows, 13th-period and opening totals, pre-conversion registers and future earnings rows, and
 * then indexes are added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CashTransactionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BankingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventAllocationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxInformationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	/// <summary>
	/// Writes through the inherited DestDbCeConnection. Besides the source rows read in Migrate, it
	/// opens further source files through the superfile for the default location, the employee
	/// payment event headers and leave records.
	/// </summary>
	class CashTransactionTableMigratorStep : MigrateStep
	{
		#region Variables.

		/// <summary>
		/// The three adapters and the tax helper are bound to the same destination connection in
		/// the constructor. The three adapters are disposed in Dispose.
		/// </summary>
		private readonly CashTransactionTableAdapter _cashTransactionTableAdapter;
        private readonly BankingDetailsTableAdapter _bankingDetailsTableAdapter;
        private readonly EmployeePaymentEventAllocationTableAdapter _empPayEventAllocTableAdapter;
        private readonly TaxTransactionMigrationHelper _taxTransactionMigrationHelper;

	    private readonly ComplianceRegion _complianceRegion;
        /// <summary>
        /// Source file handle used to open extra legacy files for the default location, employee
        /// payment events and leave records. It is cleared in Dispose.
        /// </summary>
        private ISuperFile _superfile;
        /// <summary>
        /// Both are filled by GetDefaultAccount before LoadAccountTypeList runs, and hold 0 rather
        /// than null when no default is configured. They exclude accounts from the purged-range
        /// register rule. The current year earnings id also bars that account from opening balance
        /// updates.
        /// </summary>
        private int? _currentYearEarningsAccount;
        private int? _retainedEarningsAccount;
        /// <summary>
        /// Keyed by destination account RecordId and filled once by LoadAccountTypeList. It is
        /// indexed directly for every mapped acctPtr and every parent pointer met while walking up
        /// account parents.
        /// </summary>
        private Dictionary<int, AccountInfo> _accountTypeList;

	    #region Columns.

		/// <summary>
		/// Field names of the legacy cash transaction rows, used as indexer keys on each source
		/// row, so each must match the source layout exactly.
		/// </summary>
		private const string AMOUNT = "amount";
		private const string UNITS = "units";
		private const string INCLUSIVE_AMOUNT = "inclusiveAmount";
		private const string ACT_PTR = "acctPtr";
		private const string CARD_PTR = "cardPtr";
		private const string CARD_REF = "cardRef";
		private const string INV_PTR = "invoicePtr";
		private const string PAYROLL_CAT = "payrollCat";
		private const string JOB_PTR = "jobPtr";
		private const string MEMO_PTR = "memoPtr";
		private const string SET_ID = "setID";
		private const string LINE_NUMBER = "lineNumber";
		private const string USER_ID = "userID";
        private const string TAX_CODE_ID = "taxCodeID";
		private const string TRANS_DATE = "transDate";
		private const string ENTRY_DATE = "entryDate";
		private const string ENTRY_TIME = "entryTime";
		private const string CF = "cf";
		private const string SOURCE_JOURNAL = "sourceJournal";
		private const string THE_PERIOD = "thePeriod";
		private const string THE_YEAR = "theYear";
		private const string SOURCE_WINDOW = "sourceWindow";
		private const string ENTRY_WINDOW = "entryWindow";
		private const string REG_CHECK_PRIV = "reqChkPriv";
		private const string ID_NUMBER10 = "idNumber[10]";
		private const string AUTH_STATUS = "authStatus";
		private const string RECOND_DATE = "reconDate";
		private const string CURRENCY_TAG = "CurrencyTag";
		private const string STATUS = "status";
		private const string PAY_FREQUENCY = "payFrequency";
		private const string PAYMENT_METHOD = "paymentMethod";
		private const string DEPOSIT_ID = "depositID";
		private const string DEPOSIT_STATUS = "depositStatus";
		private const string ADV_HOL_TAX_PERIOD = "AdvHolTaxPeriod";
		private const string THE_PAY_DATE = "thePayDate";
		private const string ITEM_PTR = "itemPtr";
		private const string LINE_MEMO_PTR = "lineMemoPtr";
		private const string MEMO2_PTR = "memo2Ptr";
		private const string PAY_START_DATE = "payStartDate";
		private const string NUM_PAY_PERIOD = "numPayPeriods";
		private const string BANK_DETAIL = "bankDetail";
		private const string LOC_PTR = "locPtr";
		private const string NEG_INV_PTR = "negInvPtr";
		private const string NEG_INV_LINE_PTR = "negInvLinePtr";
		private const string REMIT_STATUS = "remitStatus";
		private const string LEAVE_PTR = "leavePtr";
		#endregion

		/// <summary>
		/// ACTIVITY_TYPE is compared with values in ItemTypeMap to decide whether an item pointer
		/// becomes itemStockPtr or taxAdjustId. PRCASHEMPBANKTYPE is passed as the third argument
		/// when the employee payment event header file is opened.
		/// </summary>
		private const short ACTIVITY_TYPE = 57;
		private const short PRCASHEMPBANKTYPE = 210;

	    #endregion

		#region Constructors.

        public CashTransactionTableMigratorStep(PrmTableDataAccessor tableAccessor,
			IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superfile)
			: base(tableAccessor, repositoryDetails, stepNumber)
		{
            // All adapters share DestDbCeConnection, so the allocation rows inserted by
            // MigrateEmployeePayEventAllocation are on the same connection that SelectIdentity
            // reads back from.
            _cashTransactionTableAdapter = new CashTransactionTableAdapter { Connection = DestDbCeConnection };
            _bankingDetailsTableAdapter = new BankingDetailsTableAdapter { Connection = DestDbCeConnection };
            _empPayEventAllocTableAdapter = new EmployeePaymentEventAllocationTableAdapter { Connection = DestDbCeConnection };
            _taxTransactionMigrationHelper = new TaxTransactionMigrationHelper(DestDbCeConnection);

            // The compliance region decides how many bank accounts per employee payment event are
            // read, and which alpha fields supply each banking value.
            _complianceRegion = (ComplianceRegion)PrmTableAccessor.DataFileVersion.ComplianceRegion;
            _superfile = superfile;
            EventDetails.StepDescription = "Cash Transaction Table";
		}

		#endregion

		#region Protected methods.

		protected override void Migrate()
		{
            // A foreign-currency row whose entry window is not in this list causes its whole set
            // to be skipped.
            List<int> noSupportList = new List<int>(11) { 27, 9, 31, 33, 22, 23, 26, 8, 30, 32, 19 };
            // Entry window values are cast to PremierWindowOwner to look up a readable window name
            // for skip warnings.
            var winownerMap = new Dictionary<PremierWindowOwner, string>
                                  {
                                      {PremierWindowOwner.Unknown, "Unknown"},
                                      {PremierWindowOwner.BankRegister, "BankRegister"},
                                      {PremierWindowOwner.Sale, "Sale"},
                                      {PremierWindowOwner.Purchase, "Purchase"},
                                      {PremierWindowOwner.JournalEntry, "JournalEntry"},
                                      {PremierWindowOwner.SpendMoney, "SpendMoney"},
                                      {PremierWindowOwner.ReceiveMoney, "ReceiveMoney"},
                                      {PremierWindowOwner.Invoice, "Invoice"},
                                      {PremierWindowOwner.Bill, "Bill"},
                                      {PremierWindowOwner.ReceivePayment, "ReceivePayment"},
                                      {PremierWindowOwner.PayBill, "PayBill"},
                                      {PremierWindowOwner.SettleCredit, "SettleCredit"},
                                      {PremierWindowOwner.SettleDebit, "SettleDebit"},
                                      {PremierWindowOwner.ToDo, "ToDo"},
                                      {PremierWindowOwner.PaySuperannuation, "PaySuperannuation"},
                                      {PremierWindowOwner.PayEmployee, "PayEmployee"},
                                      {PremierWindowOwner.EmpElecPayment, "EmpElecPayment"},
                                      {PremierWindowOwner.PrepTBInv, "PrepTBInv"},
                                      {PremierWindowOwner.BankEntry, "BankEntry"},
                                      {PremierWindowOwner.BankDeposit, "BankDeposit"},
                                      {PremierWindowOwner.ElecPayment, "ElecPayment"},
                                      {PremierWindowOwner.TransferMoney, "TransferMoney"},
                                      {PremierWindowOwner.PayLiabilities, "PayLiabilities"},
                                      {PremierWindowOwner.ProcessSuperannuation, "ProcessSuperannuation"},
                                      {PremierWindowOwner.CreateSuperannuation, "CreateSuperannuation"}
                                  };

            // Replaced with an empty map so that only charges detected in this run are held. Each
            // key is the card pointer of a confirmed charge line, and each value lists its
            // FinancialChargeDetail records.
            UpgradeVersionLegacyToV1Helper.FinancialChargedList = new Dictionary<int, List<FinancialChargeDetail>>();

			// The first table mapping gives the destination table name. It is used for identity
			// insert, for the column precision lookups and for the decColMap keys.
			var tableMapping = _cashTransactionTableAdapter.Adapter.TableMappings[0];
			var dataSetName = tableMapping.DataSetTable;
			var count = 0;

			var isChargeTrans = false;
            var isPrevRowFinCharge = false;
            var finChargeAmount = (decimal)0.0;
            var finChargeSetId = 0;
		    var finChargeAcctId = 0;
            var payrollValuesDictionary = new Dictionary<int, decimal>();
            var finChargeRecord = new FinancialChargeDetail();
            var finChargeTransactionId = 0;
		    // These must be read before LoadAccountTypeList, which uses
		    // _currentYearEarningsAccount to set AllowUpdateOpeningBalance.
		    _currentYearEarningsAccount = GetDefaultAccount(DefaultAccountSettingType.CurrentYearEarnings);
		    _retainedEarningsAccount = GetDefaultAccount(DefaultAccountSettingType.RetainedEarnings);

            LoadAccountTypeList();

            var defaultLocationPtr = GetDefaultLocationId();

            // Inserts the banking detail and allocation rows before any cash row. It returns a map
            // from source header record id to the first allocation identity, used below to replace
            // each row's bankDetail.
            var empEventAllocRecordMap = MigrateEmployeePayEventAllocation();

            // Identity insert stays enabled for the whole loop and the patch steps, so each cash
            // row keeps its source recID. The indexes are created only after this scope ends.
            using (new AutoIdentityInsertEnabler(dataSetName, DestDbCeConnection))
			{
                var skipAll = false;
			    var prevSetId = -1;
			    var relativeCount = 0;

                // startDate is the first day of the first fiscal month in the current fiscal year,
                // one year later when that month is January. fromDate36 is two years earlier,
                // raised to the conversion date if that is later. Year 2020 with month 7 gives 1
                // Jul 2020 and 1 Jul 2018; month 1 gives 1 Jan 2021 and 1 Jan 2019. A null
                // conversion date makes the comparison false, so no raising happens.
                var earliestDateForOptimization = (int)UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
                var currentFiscalMonth = UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth;
                if (currentFiscalMonth == 1)
                {
                    earliestDateForOptimization++;
                }
                var startDate = new DateTime(earliestDateForOptimization, currentFiscalMonth, 1, 0, 0, 0, DateTimeKind.Unspecified);
                var fromDate36 = new DateTime(earliestDateForOptimization - 2, currentFiscalMonth, 1, 0, 0, 0, DateTimeKind.Unspecified);
                if (fromDate36 < UpgradeVersionLegacyToV1Helper.PremierConversionDate)
                {
                    fromDate36 = UpgradeVersionLegacyToV1Helper.PremierConversionDate.Value;
                }
		        DateTime? purgeDate = UpgradeVersionLegacyToV1Helper.PremierPurgeDate;

                // The shared precision map is cleared and refilled for the four decimal
                // destination columns. decColMap keeps each column's "Table-Column" key, so
                // ValidateDecimalRange checks a value against that column's precision and scale.
                UpgradeLogging.DecimalColumnPrecScaleMap.Clear();

                var decCols = new[] {"Amount", "AmountForeign", "InclusiveAmount", "InclusiveAmountForeign"};

			    var decColMap = new Dictionary<string, string>();
                foreach (var col in decCols)
				{
                    UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, tableMapping.DataSetTable, col);
				    var key = String.Format("{0}-{1}", tableMapping.DataSetTable, col);
				    decColMap.Add(col, key);
				}

                // Read once and passed to HasUnsupportedTax for each foreign-currency row.
                var consolidateTaxTransactionIds = _taxTransactionMigrationHelper.ReadTaxTable();
				var totalTrxSkip = 0;
                using (var rowEnumerator = PrmTableAccessor.DataRows.GetEnumerator())
                {
                    var hasRow = rowEnumerator.MoveNext();
                    var totalCount = PrmTableAccessor.DataRows.Count();
                    // Both conditions are evaluated on each pass, and the loop ends when count
                    // reaches the source row count or the enumerator runs out. count moves once
                    // per pass, while a merged foreign row uses an extra MoveNext without its own
                    // count step.
                    while (count < totalCount & hasRow)
                    {
                        var row = rowEnumerator.Current;
                        var setId = (int)row[SET_ID];
                        var sourceWindow = (short)row[SOURCE_WINDOW];
                        var entryWindow = (short)row[ENTRY_WINDOW];
                        var recID = (int)row[REC_ID];
                        var entryDate = (DateTime?)row[ENTRY_DATE];
                        // The decoded idNumber text is written to the destination row and also
                        // shown as the transaction number in skip warnings.
                        var userproperty = PrmDataUtility.ByteArrayToString((byte[])row[ID_NUMBER10]);
                        //Changes for out of range transDate
                        DateTime? transDate = (DateTime?)row[TRANS_DATE];
                        // Dates that ValidateDateTimeLimit rejects are replaced with
                        // UpgradeLogging.DateMin and logged. The same pattern is applied below to
                        // the entry, reconcile, pay and pay start dates.
                        if (transDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(transDate.Value))
                        {
                            transDate = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - transDate date is out of range. Set to 1Jan1753.");
                        }
                        // Per-set state resets whenever setId changes. Rows of one set are
                        // expected to be consecutive; a set that appears again after another set
                        // starts over with fresh state.
                        if (setId != prevSetId)
                        {
                            prevSetId = setId;
                            relativeCount = 0;
                            skipAll = false;
                        }

                        // Rows of a set already marked for skipping still count toward progress,
                        // but nothing is written for them.
                        if (skipAll)
                        {
                            count += 1;
                            EventDetails.CurrentStepItemNumber = count;
                            UpgraderStatusChanged();
                            hasRow = rowEnumerator.MoveNext();
                            continue;
                        }

                        int? currencyId = default(int?);
                        var curencyTagId = (int?)row[CURRENCY_TAG];
                        // A non-null tag marks the row as foreign currency. Only such rows get a
                        // currencyId, which gates the conversion and merge code below, while the
                        // insert writes the raw tag id.
                        var currencyTag = GetForeignCurrencyTag(curencyTagId);
                        if (currencyTag != null)
                        {
                            // Check if supports multi-currency
                            if (!noSupportList.Contains(entryWindow))
                            {
                                // The warning names the window through winownerMap and the date as
                                // dd/MM/yyyy. totalTrxSkip feeds the summary warning after the
                                // loop. skipAll stays set until setId changes, so the rest of the
                                // set is dropped too.
                                if (!skipAll)
                                {
                                    string warningMessage = "[MC] Cash ({0}) Foreign Currency Transaction: {1}, number {2} on {3}. Migration skipped in ARL.";
                                    string parameters = winownerMap[(PremierWindowOwner)entryWindow];
                                    UpgradeLogging.AddWarning(warningMessage, parameters, recID, userproperty, transDate.HasValue ? transDate.Value.ToString("dd/MM/yyyy") : "");
                                    totalTrxSkip++;
                                }
                                skipAll = true;
                                count += 1;
                                EventDetails.CurrentStepItemNumber = count;
                                UpgraderStatusChanged();
                                relativeCount -= 1;
                                hasRow = rowEnumerator.MoveNext();
                                continue;
                            }

                            // Any window other than 19 is also checked for unsupported tax on this
                            // record. A match drops the set in the same way, with a warning that
                            // names the tax reason.
                            if (entryWindow != 19 && _taxTransactionMigrationHelper.HasUnsupportedTax(recID, consolidateTaxTransactionIds, TaxTransactionMigrationHelper.TransactionType.SpendMoneyOrReceiveMoney))
                            {
                                var warningMessage = "[MC] Cash ({0}) Foreign Currency Transaction: {1}, number {2} on {3}. Migration skipped in ARL due to Consolidated/LCT tax";
                                var parameters = winownerMap[(PremierWindowOwner) entryWindow];
                                UpgradeLogging.AddWarning(warningMessage, parameters, recID, userproperty, transDate.HasValue ? transDate.Value.ToString("dd/MM/yyyy") : "");
                                totalTrxSkip++;
                                skipAll = true;
                                count += 1;
                                EventDetails.CurrentStepItemNumber = count;
                                UpgraderStatusChanged();
                                relativeCount -= 1;
                                hasRow = rowEnumerator.MoveNext();
                                continue;
                            }

                            // The mapped currency record is needed only to show that conversion
                            // applies; the exchange rate itself comes from the tag.
                            currencyId = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper(currencyTag.CurrencyRecordId).Id;
                        }

                        // Units and the number of pay periods are written as doubles. Units also
                        // supply the employer expense amount in the payroll totals below.
                        double units = (double)(decimal)row[UNITS];
                        double numPayPeriods = (double)(decimal)row[NUM_PAY_PERIOD];
                        //Changes for out of range entryDate
                        if (entryDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(entryDate.Value))
                        {
                            entryDate = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - entryDate date is out of range. Set to 1Jan1753.");
                        }
                        // ENTRY_TIME is read as seconds after midnight and added to the entry
                        // date, so 3725 becomes 01:02:05. A null entry date leaves the combined
                        // value null.
                        var entryTime = new TimeSpan(0, 0, (int)row[ENTRY_TIME]);
                        DateTime? entryDateTime = entryDate.HasValue ? entryDate.Value.Add(entryTime) : entryDate;
                        // cf packs the row's flag bits into one int for the Cf column. Single bits
                        // are also read from the BitArray: bit 8 gives the credit side, and bits
                        // 9, 12 and 15 are read later for adjustment, payable and
                        // foreign-neighbour checks.
                        int cf = PrmDataUtility.IntFromBitArray((BitArray)row[CF], 0, 32);
                        bool isCredit = ((BitArray)row[CF])[8];
                        int? leavePtr = default(int?);
                        // Source files older than major version 12 are not read for a leave
                        // pointer, so leavePtr stays null and no leave lookup happens.
                        if (PrmTableAccessor.DataFileVersion.MajorVersion >= 12)
                        {
                            leavePtr = (int?)PrmDataUtility.GetFieldValueAsFK((int?)row[LEAVE_PTR]);
                        }
                        var recType = (short)row[REC_TYPE];
                        decimal amountVal = (decimal)row[AMOUNT];
                        decimal inclusiveAmountVal = (decimal)row[INCLUSIVE_AMOUNT];
                        int? acctPtr = (int?)row[ACT_PTR];
                        int? cardPtr = (int?)row[CARD_PTR];
                        var cardRecordId = (int?)row[CARD_REF];
                        int? invoicePtr = (int?)row[INV_PTR];
                        int? payrollCategory = (int?)row[PAYROLL_CAT];
                        int? jobPtr = (int?)row[JOB_PTR];
                        int? memoPtr = (int?)row[MEMO_PTR];
                        // The source line number is shifted by relativeCount, which is zero or
                        // negative within a set.
                        var lineNumber = (int)row[LINE_NUMBER] + relativeCount;
                        int? userId = (int?)row[USER_ID];
                        int? TaxCodeId = (int?)row[TAX_CODE_ID];

                        // Enhancement GST F8
                        //if Tax Code ID = 0 then it should be null else should have it
                        if (TaxCodeId != null && TaxCodeId != 0)
                            TaxCodeId = TaxCodeId;
                        else
                            TaxCodeId = default(int?);
                        // END of G8

                        var journal = (short) row[SOURCE_JOURNAL];
                        var period = (short) row[THE_PERIOD];
                        var year = (short) row[THE_YEAR];
                        var allowRegChk = (short) row[REG_CHECK_PRIV];
                        var authStatus = (short) row[AUTH_STATUS];
                        DateTime? reconDate = (DateTime?) row[RECOND_DATE];
                        //Changes for out of range reconDate
                        if (reconDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(reconDate.Value))
                        {
                            reconDate = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - reconDate date is out of range. Set to 1Jan1753.");
                        }
                        var status = (short) row[STATUS];
                        var frequency = (short) row[PAY_FREQUENCY];
                        int? PaymentMethod = (int?) row[PAYMENT_METHOD];
                        int? depositId = (int?) row[DEPOSIT_ID];
                        var depositStatus = (short) row[DEPOSIT_STATUS];
                        var advanceTaxPeriodfield = (short) row[ADV_HOL_TAX_PERIOD];
                        DateTime? paymentDate = (DateTime?) row[THE_PAY_DATE];
                        //Changes for out of range paymentDate
                        if (paymentDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(paymentDate.Value))
                        {
                            paymentDate = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - thePayDate date is out of range. Set to 1Jan1753.");
                        }
                        int? itemPtr = (int?) row[ITEM_PTR];
                        int? lineMemoPtr = (int?) row[LINE_MEMO_PTR];
                        int? memo2Ptr = (int?) row[MEMO2_PTR];
                        DateTime? payStartDate = (DateTime?) row[PAY_START_DATE];
                        //Changes for out of range PayStartDate
                        if (payStartDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(payStartDate.Value))
                        {
                            payStartDate = UpgradeLogging.DateMin;
                            UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - payStartDate date is out of range. Set to 1Jan1753.");
                        }
                        int? bankDetail = (int?) row[BANK_DETAIL];
                        // The pointer names a source payment event header and is replaced by that
                        // event's first allocation identity. If the map lacks it, the source value
                        // is kept and a warning is logged. If the map is empty, the value is kept
                        // with no warning.
                        if (bankDetail != null && empEventAllocRecordMap.Count > 0)
                        {
                            if (empEventAllocRecordMap.ContainsKey(bankDetail.Value))
                            {
                                bankDetail = empEventAllocRecordMap[bankDetail.Value];
                            }
                            else
                            {
                                UpgradeLogging.WarningList.Add("CashTransactionId " + recID + " does not contain bankDetailId " + bankDetail.Value);
                            }
                        }
                        int? locPtr = (int?)PrmDataUtility.GetFieldValueAsFK((int?)row[LOC_PTR]);
                        int? NegInvRecordId = (int?)PrmDataUtility.GetFieldValueAsFK((int?) row[NEG_INV_PTR]);
                        int? NegInvLine = (int?)PrmDataUtility.GetFieldValueAsFK((int?)row[NEG_INV_LINE_PTR]);
                        var remitStatus = (short) row[REMIT_STATUS];
                        int? taxAdjustId = default(int?);
                        int? itemStockPtr = default(int?);
                        // With a non-empty ItemTypeMap, an item of type ACTIVITY_TYPE becomes
                        // itemStockPtr. Any other item becomes taxAdjustId, including one missing
                        // from the map, because TryGetValue then leaves type at 0. A taxAdjustId
                        // row without a location takes the default location.
                        if (itemPtr.HasValue && UpgradeVersionLegacyToV1Helper.ItemTypeMap.Any())
                        {
                            short type;
                            if (UpgradeVersionLegacyToV1Helper.ItemTypeMap.TryGetValue(itemPtr.Value, out type) && ACTIVITY_TYPE == type)
                            {
                                itemStockPtr = itemPtr.Value;
                            }

                            if (ACTIVITY_TYPE != type)
                            {
                                taxAdjustId = itemPtr.Value;
                                locPtr = locPtr ?? defaultLocationPtr;
                            }
                        }

                        // The insert, the register updates and the opening balance updates below
                        // all use the account id returned by GetArlAccount.
                        acctPtr = GetArlAccount(acctPtr);

                        var amountForeign = (decimal) 0.0;
                        var inclusiveAmountForeign = (decimal) 0.0;
                        var nextRecordNotGrouped = false;
                        if (currencyId.HasValue)
                        {
                            // A rate of zero or less stops the whole step with an exception rather
                            // than skipping the row.
                            var exchangeRate = currencyTag.ExchangeRate;

                            // Validate Exchange Rate 
                            if (exchangeRate.CompareTo(0) <= 0) 
                                throw new HuxleyUpgraderException(ExceptionCodes.BusinessRuleError,
                                                              string.Format("Cash Transaction: {0}. Exchange Rate must be greater than zero.", recID));

                            // Rounding up to 2 decimal places
                            amountForeign = amountVal;
                            // Source amounts become the foreign amounts, and the local amounts are
                            // recomputed from them, rounded to 2 places with midpoints away from
                            // zero. For example, 10.005 at rate 1 gives 10.01.
                            amountVal = Math.Round((decimal)(amountForeign*(decimal) exchangeRate), 2, MidpointRounding.AwayFromZero);

                            inclusiveAmountForeign = inclusiveAmountVal;
                            inclusiveAmountVal = Math.Round((decimal)(inclusiveAmountForeign*(decimal) exchangeRate), 2, MidpointRounding.AwayFromZero);

                            // Advances the enumerator to look at the next row. If that row is not
                            // merged, nextRecordNotGrouped stops the loop end from advancing
                            // again, so it is processed next. If it is merged, the loop end steps
                            // past it, so it is never written on its own. At most one following
                            // row is merged per written row.
                            var hasNextRow = (count + 1) < totalCount;
                            if (hasNextRow)
                            {
                                hasRow = rowEnumerator.MoveNext();
                                if (hasRow)
                                {
                                    var nextRow = rowEnumerator.Current;
                                    var nextSetId = (int) nextRow[SET_ID];

                                    var nextStatus = (short) nextRow[STATUS];
                                    var nextReconDate = (DateTime?) nextRow[RECOND_DATE];
                                    var isForeignRow = (((BitArray) nextRow[CF])[15]);

                                    //If the next row has the same setId and is a foreign currency transaction, it gets grouped into the current row.
                                    if (nextSetId == setId && isForeignRow)
                                    {
                                        // Only the foreign amount absorbs the neighbour, and the
                                        // inclusive amounts keep the current row's values. A
                                        // credit of 100 followed by a debit of 30 gives 70
                                        // foreign, which at rate 1.5 gives 105.00 local.
                                        var nextAmountForeign = (decimal)nextRow[AMOUNT];
                                        var nextIsCredit = (((BitArray)nextRow[CF])[8]);
                                        // Same side adds, opposite side subtracts
                                        amountForeign = amountForeign + (isCredit == nextIsCredit ? nextAmountForeign : -nextAmountForeign);
                                        amountVal = Math.Round((decimal)(amountForeign*(decimal) exchangeRate), 2, MidpointRounding.AwayFromZero);

                                        // Takes the following status to the current row, if any of the grouped rows are not completed
                                        status = nextStatus > status ? nextStatus : status;

                                        // The merged row keeps the later of the two reconcile
                                        // dates, or the neighbour's date when the current row has
                                        // none.
                                        if (nextReconDate.HasValue
                                            && ((reconDate.HasValue && DateTime.Compare((DateTime)reconDate, (DateTime)nextReconDate) < 0) || !reconDate.HasValue))
                                        {
                                            reconDate = nextReconDate;
                                        }

                                        // The neighbour's line disappears, so later lines of this
                                        // set move down by one.
                                        relativeCount -= 1;
                                    }
                                    else
                                        nextRecordNotGrouped = true;
                                }
                            }

                            //Changes for out of range amountForeign
                            if (!UpgradeLogging.ValidateDecimalRange(decColMap["AmountForeign"], amountForeign))
                            {
                                // Foreign amounts are range-checked after any merge, so the check
                                // sees the combined value. Rows without a currency keep 0 in both
                                // foreign columns.
                                amountForeign = 0;
                                UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - amountForeign is out of range. Set to 0.");
                            }
                            //Changes for out of range inclusiveAmountForeign
                            if (!UpgradeLogging.ValidateDecimalRange(decColMap["InclusiveAmountForeign"], inclusiveAmountForeign))
                            {
                                inclusiveAmountForeign = 0;
                                UpgradeLogging.WarningList.Add("CashTransactionID: " + recID + " - inclusiveAmountForeign is out of range. Set to 0.");
                            }
                        }

                        DateTime? LeaveStartDate = default(DateTime?);
                        DateTime? LeaveEndDate = default(DateTime?);
                        if (leavePtr != null)
                        {
                            // memo2Ptr is overwritten from the leave record, and becomes null when
                            // no leave record matches leavePtr.
                            GetLeaveDatesAndNotesFromLeaveFk(leavePtr.Value, out memo2Ptr, out LeaveStartDate, out LeaveEndDate);
                        }
                        //Changes for out of amount
                        if (!UpgradeLogging.ValidateDecimalRange(decColMap["Amount"], amountVal))
                        {
                            // Local amounts are checked after conversion and merging. A zeroed
                            // amount then flows into the financial charge check, the payroll
                            // totals and the register updates below.
                            amountVal = 0;
                            UpgradeLogging.AddWarning("CashTransactionID: {0} - amount is out of range. Set to 0.", recID);
                        }
                        //Changes for out of range inclusiveAmount
                        if (!UpgradeLogging.ValidateDecimalRange(decColMap["InclusiveAmount"], inclusiveAmountVal))
                        {
                            inclusiveAmountVal = 0;
                            UpgradeLogging.AddWarning("CashTransactionID: {0} - inclusiveAmount is out of range. Set to 0.", recID);
                        }

                        if (isChargeTrans && (finChargeSetId != setId))
                        {
                            List<FinancialChargeDetail> financialChargeDetails = null;
                            if (!UpgradeVersionLegacyToV1Helper.FinancialChargedList.TryGetValue(finChargeAcctId, out financialChargeDetails))
                            {
                                financialChargeDetails = new List<FinancialChargeDetail>();
                                UpgradeVersionLegacyToV1Helper.FinancialChargedList.Add(finChargeAcctId, financialChargeDetails);
                            }
                            financialChargeDetails.Add(finChargeRecord);
                        }

                        if (lineNumber == 0 && !invoicePtr.HasValue &&
                            !cardPtr.HasValue && !cardRecordId.HasValue &&
                            (entryWindow == (int) PremierWindowOwner.ReceivePayment ||
                            entryWindow == (int) PremierWindowOwner.PayBill ||
                            entryWindow == (int) PremierWindowOwner.SettleCredit ||
                            entryWindow == (int) PremierWindowOwner.SettleDebit))
                        {
                            isPrevRowFinCharge = true;

                            finChargeAmount = amountVal;
                            finChargeSetId = setId;
                            isChargeTrans = false;
                            finChargeTransactionId = recID;
                        }
                        else if (lineNumber == 1 && isPrevRowFinCharge && !invoicePtr.HasValue)
                        {
                            isChargeTrans = false;
                            if (cardPtr.HasValue && cardRecordId.HasValue
                                && finChargeAmount == amountVal && finChargeSetId == setId
                                && (journal == (short)Journal.Supplier || journal == (short)Journal.Client))
                            {
                                isChargeTrans = true;
                                finChargeAcctId = cardPtr.Value;
                            }
                        }
                        else
                        {
                            finChargeSetId = 0;
                            finChargeAmount = 0;
                            finChargeAcctId = 0;
                            isPrevRowFinCharge = false;
                            isChargeTrans = false;
                            finChargeTransactionId = 0;
                        }

                        if (isChargeTrans)
                        {
                            finChargeRecord = new FinancialChargeDetail
                                                  {
                                                      Date = (DateTime) transDate,
                                                      Amount = (isCredit) ? amountVal : -amountVal,
                                                      AmountForeign = (isCredit) ? amountForeign : -amountForeign,
                                                      SetId = finChargeSetId,
                                                      SourceJournal = journal,
                                                      RecordIdLine0 = finChargeTransactionId,
                                                  };
                        }

                        // Save Cash Transaction 
                        _cashTransactionTableAdapter.Insert(recID, recType, amountVal, amountForeign, units, inclusiveAmountVal, inclusiveAmountForeign,
                            acctPtr, cardPtr, cardRecordId, invoicePtr, payrollCategory, jobPtr, memoPtr, setId, lineNumber, userId, TaxCodeId, transDate, entryDateTime,
                            cf, journal, period, year, sourceWindow, entryWindow, allowRegChk, userproperty, authStatus, reconDate, curencyTagId, status,
                            frequency, PaymentMethod, depositId, depositStatus, advanceTaxPeriodfield, paymentDate, taxAdjustId, itemStockPtr, lineMemoPtr, memo2Ptr, payStartDate,
                            numPayPeriods, bankDetail, locPtr, NegInvRecordId, NegInvLine, remitStatus,
                            leavePtr, LeaveStartDate, LeaveEndDate);

                        if (sourceWindow == (int) PremierWindowOwner.PayEmployee && lineNumber == 0 && payrollValuesDictionary.Count > 0)
                        {
                            payrollValuesDictionary.Clear();
                        }
                        if (sourceWindow == (int)PremierWindowOwner.PayEmployee && cardRecordId.HasValue && payrollCategory.HasValue)
                        {
                            var txnDate = (DateTime) transDate;
                            int categoryType;
                            // Only years greater than the current payroll year minus 3 are
                            // totalled, so payroll year 2020 admits 2018 onward. The category must
                            // also have a known type.
                            if (txnDate.Year > (int) (UpgradeVersionLegacyToV1Helper.PremierCurrentPayrolYear - 3)
                                && UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap.TryGetValue(payrollCategory.Value, out categoryType))
                            {
                                var payrollCatType = (PayrollCategoryType)categoryType;
                                var isDeductionCat = (PayrollCategoryType.ReportableTax == payrollCatType || PayrollCategoryType.WorkPlaceGiving == payrollCatType);
                                var isPayableCat = ((BitArray) row[CF])[12];

                                // Deduction categories flagged as payable by cf bit 12 are left
                                // out of the monthly totals.
                                if (!(isDeductionCat && isPayableCat))
                                {
                                    bool isEmployerExpResult = (PayrollCategoryType.EmployerExpenseBase == payrollCatType);
                                    var isCreditTrans = (((BitArray)row[CF])[8]);

                                    decimal prevMonthAmount = 0;
                                    // For an employer expense category, the amount is its units
                                    // minus units recorded for a linked category earlier in this
                                    // pay; when several are recorded, the last match in the linked
                                    // list wins. Units of 500 with a linked category at 300 give
                                    // 200. Other categories use the local amount, negated on
                                    // credit lines.
                                    if (isEmployerExpResult && UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat.Count > 0 && UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat.ContainsKey(payrollCategory.Value))
                                    {
                                        foreach (int catId in UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat[payrollCategory.Value])
                                        {
                                            if (payrollValuesDictionary.ContainsKey(catId))
                                            {
                                                prevMonthAmount = payrollValuesDictionary[catId];
                                            }
                                        }
                                    }
                                    var amt = isEmployerExpResult ? (decimal)units - prevMonthAmount : amountVal;
                                    var net = isCreditTrans && !isEmployerExpResult ? -amt : amt;

                                    //[{txnDate.Month}{txnDate.Year}]:[{cardRecordId}]:[{payrollCategory}]
                                    string key = string.Format("{0},{1},{2},{3}", txnDate.Month, txnDate.Year, cardRecordId.Value, payrollCategory.Value);
                                    decimal netTotal;
                                    // Totals accumulate per month, year, card and category in the
                                    // shared CashMonthYearCardPRCatMap, across every pay in that
                                    // month.
                                    if (UpgradeVersionLegacyToV1Helper.CashMonthYearCardPRCatMap.TryGetValue(key, out netTotal))
                                    {
                                        netTotal += net;
                                        UpgradeVersionLegacyToV1Helper.CashMonthYearCardPRCatMap[key] = netTotal;
                                    }
                                    else
                                    {
                                        UpgradeVersionLegacyToV1Helper.CashMonthYearCardPRCatMap.Add(key, net);
                                    }

                                    // Maintain previous total amount 
                                    if (UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat.Count > 0)
                                    {
                                        // Units are recorded by category only when linked
                                        // categories exist, for later employer expense lines of
                                        // the same pay.
                                        payrollValuesDictionary.Add(payrollCategory.Value, (decimal)units);
                                    }
                                }
                            }
                        }
                        // Register work runs after the insert, so the sign change below affects
                        // only register and opening balance values, not the stored cash row.
                        if (acctPtr.HasValue)
                        {
                            var isAdjusted = ((BitArray) row[CF])[9];
                            // The amount is turned to the account's natural side. A credit line of
                            // 50 on an asset account becomes -50, and a debit line on an income
                            // account also becomes negative.
                            if (_accountTypeList[acctPtr.Value].IsCredit != isCredit)
                            {
                                amountVal *= -1;
                            }

                            // Register rows are keyed by the calendar year and month of the
                            // transaction date.
                            var year36 = transDate.Value.Year;
                            var month36 = transDate.Value.Month;
                            // Adjusted lines (cf bit 9) go to the 13th-period columns instead of
                            // monthly activity. An existing row's Activity13Period is set to the
                            // old value plus this amount, with no parent update. A missing row is
                            // inserted through UpdateAccountRegisterForPastFutureTransaction,
                            // which also carries the amount to parent accounts.
                            if (isAdjusted)
                            {
                                UpdateOpeningBalance(acctPtr.Value, amountVal);

                                var newAmt = Get13AmountAccountRegister(DestDbCeConnection, acctPtr.Value,
                                                                        year36, month36);
                                // Update existing row
                                if (newAmt.HasValue)
                                {
                                    UpdateAccountRegister13Period(DestDbCeConnection,
                                                                  acctPtr.Value, year36, month36,
                                                                  (newAmt.Value + amountVal), false);
                                }
                                else
                                {
                                    // Insert new row
                                    UpdateAccountRegisterForPastFutureTransaction(DestDbCeConnection,
                                                                                  acctPtr.Value, year36, month36,
                                                                                  amountVal, true, isAdjusted);
                                }
                            }
                            else
                            {
                                //Earning account transactions between purge date and the register start are kept out of the register
                                var isPurgedRangeTransaction = purgeDate.HasValue
                                                               && transDate.Value.CompareTo(purgeDate.Value) >= 0
                                                               && transDate.Value.CompareTo(fromDate36) < 0
                                                               && acctPtr.Value != _currentYearEarningsAccount
                                                               && acctPtr.Value != _retainedEarningsAccount;
                                // Only two kinds of line reach the monthly register. The first is
                                // a line on or after startDate. The second is a line from the
                                // purge date up to (not including) fromDate36, which must not be
                                // on the current year earnings or retained earnings account. All
                                // other lines leave the register and opening balances untouched
                                // here.
                                if (isPurgedRangeTransaction || transDate.Value.CompareTo(startDate) >= 0)
                                {
                                    // The month's row receives the new running total. If that
                                    // total fails the Amount range check, only a warning is
                                    // logged, but the opening balance is still reduced by the line
                                    // amount.
                                    var isNewRow = true;

                                    var newAmt = GetAmountFromAccountRegister(DestDbCeConnection,
                                                                              acctPtr.Value, year36, month36);
                                    if (newAmt.HasValue)
                                    {
                                        //At least exists one cash transaction for this account
                                        newAmt = (newAmt.Value + amountVal);
                                        isNewRow = false;
                                    }
                                    else 
                                    {
                                        newAmt = amountVal;
                                    }
                                    if (newAmt.HasValue && UpgradeLogging.ValidateDecimalRange(decColMap["Amount"], (decimal)newAmt))
                                    {
                                        UpdateAccountRegisterForPastFutureTransaction(DestDbCeConnection,
                                                                                      acctPtr.Value, year36, month36,
                                                                                      (decimal)newAmt, isNewRow, isAdjusted);
                                    }
                                    else
                                    {
                                        UpgradeLogging.WarningList.Add(string.Format("Account Register (AccId:{0}) for future transaction cannot be added. Amount exceeded limit {1}", acctPtr.Value, newAmt.Value));
                                    }
                                    UpdateOpeningBalance(acctPtr.Value, amountVal);
                                }
                            }
                        }
                        // Retrieve the next row
                        if (!nextRecordNotGrouped)
                            hasRow = rowEnumerator.MoveNext();
                        // count moves once per pass, whether or not a neighbour was merged.
                        count += 1;
                        EventDetails.CurrentStepItemNumber = count;
                        UpgraderStatusChanged();
                    }
                }
                // Stores a charge still pending after the last row, since no later set arrived to
                // trigger the store inside the loop.
                if (isChargeTrans)
                {
                    List<FinancialChargeDetail> financialChargeDetails = null;
                    if (!UpgradeVersionLegacyToV1Helper.FinancialChargedList.TryGetValue(finChargeAcctId,
                                                                            out financialChargeDetails))
                    {
                        financialChargeDetails = new List<FinancialChargeDetail>();
                        UpgradeVersionLegacyToV1Helper.FinancialChargedList.Add(finChargeAcctId, financialChargeDetails);
                    }
                    financialChargeDetails.Add(finChargeRecord);
                }

                // Runs after all cash rows exist, because it rewrites entry windows for whole sets
                // using joins on the written rows.
                PatchCashTransactionForPurgeApplyOrPaymentForSalesAndPurchase();
                
                // EDGE CASE! 13th period transaction
                // There are accounts with overall register are larger than the 13th period,
                // This causes the 13th period only add account total without amount of current date transaction
                // However, there is still overall register left because there are chances
                // other transactions can exists for these accounts, e.g. Sales, Manual journal
                // So, we update the correct 13th period and put the overall register has larger value than 13th period to opening balance
                UpdateOverallAccountRegister(fromDate36);

                // If pre-converion cash transaction get purged, this method is to reset current year earning and retained earning account month register
                ResetRetainedEarningAccountMonthPreConversionRegister();

                // Runs after the pre-conversion delete above, so the rebuilt earnings rows are
                // summed only from cash rows that remain.
                PatchCurrentYearEarningRegisterForFutureDate();

                if (totalTrxSkip > 0)
                {
                    UpgradeLogging.AddWarning("[MC] {0} Cash transactions skipped", totalTrxSkip);
                }
            }
            // Indexes are added after identity insert ends and all inserts and patch queries have
            // run.
            ExecuteNonQuery(DestDbCeConnection, "CREATE INDEX CashIndex1 ON CashTransaction (SetID)");
            ExecuteNonQuery(DestDbCeConnection, "CREATE INDEX CashIndex2 ON CashTransaction (EntryWindow)");
            ExecuteNonQuery(DestDbCeConnection, "CREATE INDEX CashIndex3 ON CashTransaction (LineNumber)");
            ExecuteNonQuery(DestDbCeConnection, "CREATE INDEX CashIndex4 ON CashTransaction (InvoiceRecordId)");
            //-->
		}

        private bool HasTaxAmount(int recordId)
        {
            using (var taxInformationTableAdapter = new TaxInformationTableAdapter { Connection = DestDbCeConnection })
            using (var dataTable = taxInformationTableAdapter.GetData())
            {
                return dataTable.Where(a => !a.IsCashTransactionRecordIdNull()
                                            && a.CashTransactionRecordId == recordId
                                            && a.TaxTotal != (decimal)0.0).Any();
            }
        }

        /// <summary>
        /// Loads the account information (i.e. AcctType, ParentPtr and isCredit) from the
        /// destination Account table and stores it for lookup by the caller.
        /// </summary>
        private void LoadAccountTypeList()
        {
            // Gives each account type the side on which its balance grows, true for credit types.
            // It is used to flip line signs before register and opening balance updates.
            var isCreditMap = new Dictionary<AccountType, bool>
                                  {
                                      { AccountType.Unknown, false },
                                      { AccountType.Asset, false },
                                      { AccountType.Liability, true },
                                      { AccountType.Equity,  true },
                                      { AccountType.Income, true },
                                      { AccountType.CostOfSale, false },
                                      { AccountType.Expense, false },
                                      { AccountType.OtherIncome,  true },
                                      { AccountType.OtherExpense, false }
                                  };
            // ParentPtr is coalesced to 0, so top-level accounts end the parent walks.
            // AllowUpdateOpeningBalance holds only for numeric account types 1 to 3 that are not
            // the current year earnings account.
            _accountTypeList = (from DataRow r in GetData(DestDbCeConnection, "SELECT RecordId, AcctType, COALESCE(ParentPtr,0)[ParentPtr] FROM Account").Tables[0].Select()
                                let acctType = (AccountType)(short)r[1]
                                select new AccountInfo
                                           {
                                               RecordId = (int)r[0],
                                               Type = acctType,
                                               ParentPtr = (int)r[2],
                                               IsCredit = isCreditMap[acctType],
                                               AllowUpdateOpeningBalance = (int)acctType > 0 && (int)acctType < 4 && (int)r[0] != (_currentYearEarningsAccount ?? 0)
                                           }).ToDictionary(c => c.RecordId, c => c);
        }

        /// <summary>
        /// Getting default account based on account setting type
        /// </summary>
        /// <param name="accountSettingType">Type of the default account setting</param>
        private static int GetDefaultAccount(DefaultAccountSettingType accountSettingType)
        {
            // Returns 0 when the type is absent from CompanyDefaultAccountMap or is mapped to
            // null, so callers get 0, never null.
            int accountType = (int)accountSettingType;
            int defAccount = 0;
            if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(accountType))
                defAccount = UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[accountType].GetValueOrDefault();
            return defAccount;
        }

        /// <summary>
        /// Getting default location Id from the default location file
        /// </summary>
        /// <returns>Location Id</returns>
        private int? GetDefaultLocationId()
        {
            int? defaultLocRecID = default(int?);
            using (var executor = new PrmTableDataAccessor(eFileID.PrmDefaultLocation, this._superfile))
            {
                // Only the first default-location record is used. A file with none gives a null
                // default location.
                var prmDataRow = executor.DataRows.FirstOrDefault();
                if (prmDataRow != null)
                {
                    defaultLocRecID = (int?)prmDataRow[REC_ID];
                }
            }
            return defaultLocRecID;
        }

        private IDictionary<int, int> MigrateEmployeePayEventAllocation()
        {
            var empAllocRecordMap = new Dictionary<int, int>();
            // Each source employee payment event header yields one banking detail row and one
            // allocation row per bank account slot. NZ reads one slot, and other regions read
            // numBankAccts slots.
            using (var prmTableAccessor = new PrmTableDataAccessor(eFileID.EmployeePaymentEventHeaderFileID, _superfile, PRCASHEMPBANKTYPE))
            {
                var alphaFile = AlphaDataTable;
                // alphaFileRow is declared outside the loop and refreshed only when a header has
                // an alpha pointer. For that reason each slot also checks alphaPtr, so a previous
                // header's row is not reused.
                AlphaFileDataSet.AlphaFileRow alphaFileRow = null;
                foreach (var prmDataRow in prmTableAccessor.DataRows)
                {
                    int recordId = (int)prmDataRow[MigrateStep.REC_ID];
                    int parentPtr = (int)prmDataRow["parentPtr"];
                    int? alphaPtr = (int?)prmDataRow["bankAlphaInfo"];
                    if (alphaPtr != null)
                        alphaFileRow = alphaFile.FindByRecordID((int)alphaPtr);

                    int netAccountCount = _complianceRegion != ComplianceRegion.NZ ? (short)prmDataRow["numBankAccts"] : 1;

                    for (int current = 0; current < netAccountCount; current++)
                    {
                        string bsb = string.Empty;
                        string swiftCode = string.Empty;
                        string iban = string.Empty;
                        string accountName = string.Empty;
                        string accountNumber = string.Empty;
                        string reference = string.Empty;
                        string chequePrintingCode = string.Empty;
                        // Slots 0 to 2 read different alpha fields. Only slot 0 fills the account
                        // number, and for NZ also the reference and cheque printing code. UK gets
                        // an IBAN and no SWIFT code, other regions the reverse. Slots above 2 are
                        // written with empty strings.
                        switch (current)
                        {
                            case 0:
                                if (alphaPtr != null && alphaFileRow != null)
                                {
                                    bsb = alphaFileRow.AlphaInfo02;
                                    swiftCode = _complianceRegion == ComplianceRegion.UK ? string.Empty : alphaFileRow.AlphaInfo09;
                                    iban = _complianceRegion == ComplianceRegion.UK ? alphaFileRow.AlphaInfo03 : string.Empty;
                                    accountName = alphaFileRow.AlphaInfo04;
                                    accountNumber = _complianceRegion == ComplianceRegion.NZ ? alphaFileRow.AlphaInfo22 : alphaFileRow.AlphaInfo04;
                                    reference = _complianceRegion == ComplianceRegion.NZ ? alphaFileRow.AlphaInfo23 : string.Empty;
                                    chequePrintingCode = _complianceRegion == ComplianceRegion.NZ ? alphaFileRow.AlphaInfo24 : string.Empty;
                                }
                                break;
                            case 1:
                                if (alphaPtr != null && alphaFileRow != null)
                                {
                                    bsb = alphaFileRow.AlphaInfo07;
                                    swiftCode = _complianceRegion == ComplianceRegion.UK ? string.Empty : alphaFileRow.AlphaInfo11;
                                    iban = _complianceRegion == ComplianceRegion.UK ? alphaFileRow.AlphaInfo08 : string.Empty;
                                    accountName = alphaFileRow.AlphaInfo09;
                                }
                                break;
                            case 2:
                                if (alphaPtr != null && alphaFileRow != null)
                                {
                                    bsb = alphaFileRow.AlphaInfo10;
                                    swiftCode = _complianceRegion == ComplianceRegion.UK ? string.Empty : alphaFileRow.AlphaInfo14;
                                    iban = _complianceRegion == ComplianceRegion.UK ? alphaFileRow.AlphaInfo11 : string.Empty;
                                    accountName = alphaFileRow.AlphaInfo12;
                                }
                                break;
                        }
                        var RecordID = this._bankingDetailsTableAdapter.InsertNewRow(bsb, swiftCode, accountName.ToUpper(), accountNumber, reference, chequePrintingCode, iban);

                        // Allocation columns are read by slot, so slot 1 reads netPayAllocType(1).
                        // The stored account number is the 1-based slot.
                        var allocTypeColumn = "netPayAllocType(" + current.ToString() + ")";
                        var netPayColumn = "netPayAllocAmount(" + current.ToString() + ")";
                        var calculatedAmtColumn = "calcAmount(" + current.ToString() + ")";
                        int netAllocate = (short)prmDataRow[allocTypeColumn];
                        decimal netPayAllocAmt = (decimal)prmDataRow[netPayColumn];
                        decimal calAmt = (decimal)prmDataRow[calculatedAmtColumn];
                        var accountNumber2 = current + 1;
                        this._empPayEventAllocTableAdapter.Insert(parentPtr, netAllocate, netPayAllocAmt, RecordID, accountNumber2, calAmt);

                        // The identity is read right after the allocation insert on the same
                        // connection. Only slot 0's id is mapped, so cash rows point to the first
                        // allocation of their event.
                        var empAllocRecordId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);

                        if (current == 0)
                        {
                            empAllocRecordMap.Add(recordId, empAllocRecordId);
                        }
                    }
                }
            }
            return empAllocRecordMap;
        }

        /// <summary>
        /// Get the conversion rate from the CurrencyTag table
        /// </summary>
        /// <param name="tagId">CurrencyTag's RecordID</param>
        /// <returns>CurrencyTag's ExchangeRate</returns>
        protected double GetCurrencyExchangeRate(int tagId)
        {
            var result = ExecuteScalar(DestDbCeConnection, string.Format("SELECT TOP(1) ExchangeRate FROM CurrencyTag WHERE RecordID = {0}", tagId));
            if (result == null || DBNull.Value == result)
            {
                return 1;
            }
            return Convert.ToDouble(result);
        }

        /// <summary>
        /// Simple update 13th period totals and adjusted amount
        /// </summary>
        /// <param name="connection">sql connection</param>
        /// <param name="acctId">account id</param>
        /// <param name="year">fiscal year</param>
        /// <param name="month">fiscal month</param>
        /// <param name="amount">amount total</param>
        /// <param name="isAdjusted">flag if adjustment or actual activity</param>
        private void UpdateAccountRegister13Period(SqlCeConnection connection, int acctId, int year, int month, decimal amount, bool isAdjusted)
		{
            // Sets the column to the given absolute value, so callers pass the old value plus the
            // change. The invariant culture keeps a '.' decimal separator in the SQL text.
            var colName = isAdjusted ? "Adjustment13Period" : "Activity13Period";
            string updateRecordRegister = string.Format(CultureInfo.InvariantCulture, "UPDATE AccountRegister SET {0}={1} WHERE AccountId={2} AND Year={3} AND Month={4}", colName, amount, acctId, year, month);
			ExecuteNonQuery(connection, updateRecordRegister);
		}

		/// <summary>
		/// Get 13th period register amount
		/// </summary>
		/// <param name="connection">sql connection</param>
		/// <param name="acctId">account id</param>
		/// <param name="year">fiscal year</param>
		/// <param name="month">fiscal month</param>
		/// <returns>amount</returns>
		private decimal? Get13AmountAccountRegister(SqlCeConnection connection, int acctId, int year, int month)
		{
			// Returns null both when no row exists and when the column is NULL. Callers take null
			// to mean that a new row is needed.
			var sqlRegister = string.Format("SELECT TOP(1) Activity13Period FROM AccountRegister WHERE AccountId={0} AND Year={1} AND Month={2}", acctId, year, month);
			var result = ExecuteScalar(connection, sqlRegister);
			if (result == null || DBNull.Value == result)
			{
                return default(decimal?);
            }
            return Convert.ToDecimal(result);
        }

        /// <summary>
        /// Get 13th period forward cumulative amount reigster
        /// </summary>
        /// <param name="connection">sql connection</param>
        /// <param name="acctId">account id</param>
        /// <param name="year">fiscal year</param>
        /// <param name="month">fiscal month</param>
        /// <returns>amount</returns>
        private decimal Get13PeriodTotalAmountAccountRegister(SqlCeConnection connection, int acctId, int year, int month)
        {
            // Sums Activity13Period over the twelve months ending at the given month: months up to
            // it in that year, plus months after it in the previous year. Year 2020, month 6
            // covers July 2019 to June 2020. No rows give 0.
            var sqlRegister = string.Format("SELECT SUM(Activity13Period) FROM AccountRegister WHERE AccountId={0} AND ((Year={1} AND Month<={2}) OR (Year={1}-1 AND Month>{2}))", acctId, year, month);
            var result = ExecuteScalar(connection, sqlRegister);
            if (result == null || DBNull.Value == result)
            {
                return new decimal(0.0);
            }
            return Convert.ToDecimal(result);
        }

        /// <summary>
        /// Sets entryWindow to 0 for Purge applied transactions
        /// </summary>
        private void PatchCashTransactionForPurgeApplyOrPaymentForSalesAndPurchase()
        {
            // Sets entryWindow to 0 for Purge applied transactions

            // @type of customer = 15, supplier = 16
            // @journal of customer = 1, supplier = 2

		    var sql1= "UPDATE CashTransaction SET EntryWindow = (SourceJournal + 31) WHERE SetId IN (" +
							"SELECT SetId FROM CashTransaction CASH INNER JOIN CARD C ON " +
							"CASH.CardRecordId = C.RecordID AND EntryWindow = 0 AND SourceWindow = 0 " +
							"AND LineNumber = 0 AND ((SourceJournal = 1 AND CardType = 15) OR " +
							"(SourceJournal = 2 AND CardType = 16)))";
            ExecuteNonQuery(DestDbCeConnection, sql1);

			// Sales, Purchase's Payment journal
			var sql2 = "UPDATE CashTransaction SET EntryWindow = (34 - SourceJournal) WHERE SetId IN (" +
							"SELECT SetId FROM CashTransaction CASH INNER JOIN CARD C " +
							"ON CASH.CardRecordId = C.RecordID AND EntryWindow = 0 AND SourceWindow = 0 " +
							"AND LineNumber <> 0 AND InvoiceRecordId <> 0 AND ((SourceJournal = 4 " +
							"AND CardType = 15) OR (SourceJournal = 3 AND CardType = 16)) " +								
							"GROUP BY SetId)";

            // Selects sets with entry and source window 0 that have a non-zero line with an
            // invoice, on journal 4 with a customer card or journal 3 with a supplier card. All
            // rows of those sets get 34 - SourceJournal.
            ExecuteNonQuery(DestDbCeConnection, sql2);
        }

        /// <summary>
        /// Update overall account register 13 month period if date and amount is not the same
        /// </summary>
        private void UpdateOverallAccountRegister(DateTime startDate)
        {
            // Each key is "account-year" and its value is the expected 13th-period total. Entries
            // with a non-positive id or year, or a zero amount, are skipped. A difference from the
            // summed register is added to the last fiscal month's Activity13Period: expected 1000,
            // summed 800, existing 300 gives 500. The full expected amount is then taken from the
            // opening balance.
            if (UpgradeVersionLegacyToV1Helper.Account13PeriodAmount.Count > 0)
            {
                int thirteenthMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;
                foreach (var item in UpgradeVersionLegacyToV1Helper.Account13PeriodAmount)
                {
                    var ids = item.Key.Split('-');
                    int acctId = Convert.ToInt32(ids[0]);
                    int year = Convert.ToInt32(ids[1]);
                    decimal amount = item.Value;
                    if (acctId <= 0
                        || year <= 0
                        || amount == (decimal)0.0)
                    {
                        continue;
                    }
                    decimal total13thPeriod = Get13PeriodTotalAmountAccountRegister(DestDbCeConnection, acctId, year, thirteenthMonth);
                    if (amount.CompareTo(total13thPeriod) != 0)
                    {
                        decimal diffAmount = amount - total13thPeriod;
                        var totalDbAmt = Get13AmountAccountRegister(DestDbCeConnection, acctId,
                                                                    year, thirteenthMonth);
                        decimal totalDiff = diffAmount + (totalDbAmt.HasValue ? totalDbAmt.Value : (decimal)0.0);
                        UpdateAccountRegister13Period(DestDbCeConnection,
                                                      acctId, year, thirteenthMonth,
                                                      totalDiff, false);
                        //Update overall account register to ensure the opening balance is correct
                        UpdateOpeningBalance(acctId, amount);
                    }
                }
            }
            //Ensure opening balance up-to-date based on account register
            if (UpgradeVersionLegacyToV1Helper.AccountOpenBalance.Count > 0)
            {
                // Balances go to the month before the passed date, so 1 Jul 2018 gives June 2018.
                // When the purge date lies after the conversion date and before that date, the
                // month before the purge date is used instead. Each balance is added to that
                // month's Activity, and the row is inserted when missing.
                var currentyear = startDate.AddDays(-1).Year;
                var currentmonth = startDate.AddDays(-1).Month;
                if (UpgradeVersionLegacyToV1Helper.PremierPurgeDate.HasValue && UpgradeVersionLegacyToV1Helper.PremierConversionDate.HasValue)
                {
                    DateTime purgeDate = UpgradeVersionLegacyToV1Helper.PremierPurgeDate ?? DateUtility.TodayForServices();
                    DateTime convertDate = UpgradeVersionLegacyToV1Helper.PremierConversionDate ?? DateUtility.TodayForServices();
                    if (purgeDate.CompareTo(startDate) < 0 && purgeDate.CompareTo(convertDate) > 0)
                    {
                        currentyear = purgeDate.AddDays(-1).Year;
                        currentmonth = purgeDate.AddDays(-1).Month;
                    }
                }
                foreach (var item in UpgradeVersionLegacyToV1Helper.AccountOpenBalance)
                {
                    int accId = (int)item.Key;
                    decimal amount = (decimal)item.Value;
                    var openBalTotal = GetAmountFromAccountRegister(DestDbCeConnection, accId, currentyear, currentmonth);
                    amount += openBalTotal.GetValueOrDefault();
                    UpdateAccountRegisterForPastFutureTransaction(DestDbCeConnection,
                                                                  accId, currentyear, currentmonth,
                                                                  amount, !openBalTotal.HasValue, false);
                }

            }
        }

        /// <summary>
        /// This a work around for earning created to future date
        /// After that use any previous dates transaction, the current year earning in AccountRegister was not synced.
        /// This method was to remove future date AccountRegister from current year earning account and 
        /// create account register by sum whole current year financial transaction
        /// </summary>
        private void PatchCurrentYearEarningRegisterForFutureDate()
        {
            //Delete any current year earning record after current financial year and month
            var deleteSql = String.Format("DELETE FROM AccountRegister " +
                                        "WHERE RecordId IN (" +
                                        "SELECT AcctReg.RecordId " +
                                        "FROM AccountRegister AcctReg " +
                                        "INNER JOIN CompanyDefaultAccount DefAcct ON DefAcct.AccountIndex=1 AND AcctReg.AccountId = DefAcct.AccountRecordId " +
                                        "INNER JOIN AccountingProperties AcctProp ON (AcctReg.Year > CurrentFiscalYear OR (AcctReg.Year = CurrentFiscalYear AND AcctReg.Month > LastFiscalMonth) " +
                                        "))");
            // Removes the index 1 default account's register rows later than the current fiscal
            // year's last month. For example, year 2020 ending in month 6 removes July 2020
            // onward.
            ExecuteNonQuery(DestDbCeConnection, deleteSql);

            //union sum from current financial or after current financial into a year 12pds
            string selectTxnAmtCurrYearEarning = "SELECT 'INSERT INTO AccountRegister (AccountId,Year,Month,Activity) VALUES ('+ CAST(AccountId AS NVARCHAR(50))+','+CAST(Year AS NVARCHAR(50))+','+CAST(Month AS NVARCHAR(50))+','+CAST(SUM(Amount) AS NVARCHAR(50))+')' " +
                                              "FROM (" +
                                              "SELECT DATEPART(YYYY,Cash.TransDate)[Year],DATEPART(MM,Cash.TransDate)[Month], " +
                                              "CYE.AccountId, " +
                                              "CASE WHEN Acct.AcctType IN (4,8) THEN 1 ELSE -1 END * " +
                                              "CASE WHEN (Cash.Cf%256)/128=1 THEN -1 ELSE 1 END * " +
                                              "Cash.Amount[Amount] " +                             
                                              "FROM CashTransaction Cash " +
                                              "INNER JOIN Account Acct ON Cash.AccountRecordId = Acct.RecordId AND Acct.AcctType > 3 " +
                                              "INNER JOIN (SELECT TOP(1) DATEADD(mm,1,CONVERT(DATETIME, CAST(CurrentFiscalYear AS NVARCHAR(4))+'/'+CAST(LastFiscalMonth AS NVARCHAR(2))+'/01', 111))[StartDate] FROM AccountingProperties) " +
                                              "NFY ON Cash.TransDate >=NFY.StartDate " +
                                              "INNER JOIN (SELECT AccountRecordId[AccountId] FROM CompanyDefaultAccount WHERE AccountIndex = 1) CYE ON 1=1" +
                                              ") DET " +
                                              "GROUP BY DET.Year, DET.Month, DET.AccountId";

            // The query returns one INSERT text per year, month and account, and each is executed
            // in turn. It sums cash amounts on accounts with AcctType above 3, dated from the
            // first day after the fiscal year end. The sign comes from the account type and flips
            // when bit 7 of Cf is set. Sums are booked as Activity on the index 1 default account,
            // without parent updates.
            Extensions.ForEach(GetData(DestDbCeConnection, selectTxnAmtCurrYearEarning).Tables[0].Select(),
                x => ExecuteNonQuery(DestDbCeConnection, (string)x[0]));
        }

        /// <summary>
        /// Method will reset current year earning and retained earning monthly AccountRegister if opening balance entry purged on his/her previous month
        /// Process is: Delete revelant CashTransaction and update Account Register 12pds Activity -> Adjustment and Activity + Adjustment; Loop 13 period Activity to 0
        /// </summary>
        private void ResetRetainedEarningAccountMonthPreConversionRegister()
        {
            //against revelant CashTransaction amount
            DateTime conversionDate = UpgradeVersionLegacyToV1Helper.PremierConversionDate.GetValueOrDefault();
            // Deletes every cash row of each set that has a line on the index 1 default account
            // dated on or before ConvertDate in AccountingProperties.
            string deleteSql = String.Format("DELETE FROM CashTransaction WHERE SetId in " +
                                             "(SELECT SetId " +
                                             "FROM CashTransaction " +
                                             "CROSS JOIN AccountingProperties " +
                                             "WHERE TransDate <= ConvertDate " +
                                             "AND AccountRecordId IN " +
                                             "(SELECT AccountRecordId FROM CompanyDefaultAccount WHERE AccountIndex = 1)" +
                                             ")"
                                             );
            ExecuteNonQuery(DestDbCeConnection, deleteSql);

            //Update AccountRegister
            string updAcctRegSql = String.Format("UPDATE AccountRegister " +
                                                 "SET Activity=0, Adjustment=Activity+Adjustment+Activity13Period+Adjustment13Period, Activity13Period=0, Adjustment13Period=0 " +
                                                 "WHERE (Activity<>0 OR Activity13Period<>0 OR Adjustment13Period<>0) AND ((Year = {0} AND Month < {1}) OR (Year < {0}))",
                                                 conversionDate.Year,
                                                 conversionDate.Month
                                                 );
            ExecuteNonQuery(DestDbCeConnection, updAcctRegSql);

            // When conversion does not fall in the first fiscal month, the month before it is
            // cleared entirely, so a March 2019 conversion clears February 2019.
            if (conversionDate.Month != UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth)
            {
                DateTime previousMonth = conversionDate.AddMonths(-1);
                string deleteAcctRegSql = String.Format("UPDATE AccountRegister SET Activity=0, Adjustment=0, Activity13Period=0, Adjustment13Period=0 " +
                                                        "WHERE Year={0} AND Month={1}",
                                                         previousMonth.Year, previousMonth.Month
                                                         );
                base.ExecuteNonQuery(DestDbCeConnection, deleteAcctRegSql);
            }
        }

        /// <summary>
        /// Some of Pay Bill transactions don't carry the Notes from Premier 8. This might be a bug in P8.
        /// This method is to return a Notes rec Pointer based on the Leave Rec Pointer.
        /// </summary>
        protected void GetLeaveDatesAndNotesFromLeaveFk(int leaveId, out int? notesPtr, out DateTime? leaveStartDate, out DateTime? leaveEndDate)
        {
            // Scans the leave file for the first row with a matching record id; with no match, all
            // three outputs are null. notesPtr passes through Int64 before being narrowed to int.
            using (var prmTableAccessor = new PrmTableDataAccessor(eFileID.LeaveFileID, this._superfile))
            {
                var leaveDetails = prmTableAccessor.DataRows.Where(row => (int)row[REC_ID] == leaveId)
                    .Select(row => new { NotesPtr = row["notesPtr"], LeaveStartDate = row["leaveStartDate"], leaveEndDate = row["leaveEndDate"] }).FirstOrDefault();

                if (leaveDetails != null)
                {
                    notesPtr = (int)Convert.ToInt64(leaveDetails.NotesPtr);
                    leaveStartDate = (DateTime?)leaveDetails.LeaveStartDate;
                    leaveEndDate = (DateTime?)leaveDetails.leaveEndDate;
                }
                else
                {
                    notesPtr = default(int?);
                    leaveStartDate = default(DateTime?);
                    leaveEndDate = default(DateTime?);
                }
            }
        }

        /// <summary>
        /// Recursive method that updates the opening balance of the given account based on the given
        /// amount...only for accounts of type Asset, Liability or Equity and that are
        /// not the Current Year Earnings account.
        /// </summary>
        private void UpdateOpeningBalance(int acctId, decimal amount)
        {
            //Update GL account opening balance only if the account allows it
            if (_accountTypeList[acctId].AllowUpdateOpeningBalance
				&& UpgradeVersionLegacyToV1Helper.AccountOpenBalance.ContainsKey(acctId))
            {
                // Subtracts the amount from the stored opening balance, then repeats for each
                // parent in turn. The walk stops at ParentPtr 0, or at the first ancestor that
                // does not allow updates or has no stored balance.
                decimal openBalOfAcct = UpgradeVersionLegacyToV1Helper.AccountOpenBalance[acctId];
                UpgradeVersionLegacyToV1Helper.AccountOpenBalance[acctId] = openBalOfAcct - amount;

                int parentPtr = _accountTypeList[acctId].ParentPtr;
                if (parentPtr != 0)
                {
                    // Deposit => Debit of 'Asset itemA'    10
                    // Deposit => Debit of 'Asset itemB'    30
                    // Deposit => Debit of 'Asset Total'    40
                    // balance for 'Asset ItemA'  -10
                    // balance for 'Asset ItemB'  -30
                    // balance for 'Asset Total'  -40
                    UpdateOpeningBalance(parentPtr, amount);
                }
            }
        }

        /// <summary>
        /// Get Total amount activity from account register for given acctId, year and month
        /// </summary>
        /// <param name="connection">sql connection</param>
        /// <param name="acctId">account id</param>
        /// <param name="year">fiscal year</param>
        /// <param name="month">fiscal month</param>
        /// <returns>amount</returns>
        protected decimal? GetAmountFromAccountRegister(SqlCeConnection connection, int acctId, int year, int month)
        {
            var sqlRegister = string.Format("SELECT TOP(1) Activity FROM AccountRegister WHERE AccountId={0} AND Year={1} AND Month={2}", acctId, year, month);
            var result = ExecuteScalar(connection, sqlRegister);
            if (result == null || DBNull.Value == result)
            {
                return default(decimal?);
            }
            return Convert.ToDecimal(result);
        }

        /// <summary>
        /// Add or update activity amount for account register for past/future dated account,
        /// and carry the change in amount up to the parent accounts.
        /// Remarks: Opening balance transaction must be excluded
        /// </summary>
        /// <param name="connection">sql connection</param>
        /// <param name="acctId">account id</param>
        /// <param name="year">fiscal year</param>
        /// <param name="month">fiscal month</param>
        /// <param name="amount">amount total</param>
        /// <param name="isNewRow">flag add new row or update existing row</param>
        /// <param name="is13Period">flag to determine if 13th period</param>
        private void UpdateAccountRegisterForPastFutureTransaction(SqlCeConnection connection, int acctId, int year, int month, decimal amount, bool isNewRow, bool is13Period)
        {
            // delta is the change this call makes: new minus old for an existing row, or the full
            // amount for a new one. If a child goes from 100 to 150, delta is 50, and a parent at
            // 400 is then set to 450.
            decimal delta = amount;
            if (!isNewRow)
            {
                var oldAmt = is13Period ? Get13AmountAccountRegister(connection, acctId, year, month) : GetAmountFromAccountRegister(connection, acctId, year, month);
                delta = amount - oldAmt.GetValueOrDefault();
            }
            // A new row with a zero amount is not inserted, although parents are still visited
            // with a zero delta. An existing row is always updated, even to zero.
            if (amount != (decimal)0.0 || !isNewRow)
            {
                var updateAmtCol = is13Period ? "Activity13Period" : "Activity";
                // A new 13th-period row holds the amount in Activity13Period and zero elsewhere,
                // while a monthly row holds it in Activity.
                decimal actAmt = is13Period ? (decimal)-0.0  : amount;
                decimal adjAmt = is13Period ? amount : (decimal)-0.0;

                string updCmd = isNewRow ?
                    String.Format(CultureInfo.InvariantCulture, "INSERT into AccountRegister (AccountId, Year, Month, Activity, Adjustment, Activity13Period, Adjustment13Period) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})", acctId, year, month, actAmt, (double)-0.0, adjAmt, (double)-0.0) :
                    String.Format(CultureInfo.InvariantCulture, "UPDATE AccountRegister SET {0}={1} WHERE AccountId={2} AND Year={3} AND Month={4}", updateAmtCol, amount, acctId, year, month);

                ExecuteNonQuery(connection, updCmd);
            }

            int parentAccountPtr = _accountTypeList[acctId].ParentPtr;
            if (parentAccountPtr != 0)
            {
                // Both parent values come from the same register row, so whether the parent row
                // exists is decided from its Activity.
                var parentActivity = GetAmountFromAccountRegister(connection, parentAccountPtr, year, month);
                var parentAmt = is13Period ? Get13AmountAccountRegister(connection, parentAccountPtr, year, month) : parentActivity;
                isNewRow = (!parentActivity.HasValue);
                UpdateAccountRegisterForPastFutureTransaction(connection, parentAccountPtr, year, month, parentAmt.GetValueOrDefault() + delta, isNewRow, is13Period);
            }
        }
		#endregion

        /// <summary>
        /// Base disposal runs first. The adapters and the superfile reference are released only on
        /// explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _superfile = null;
                _cashTransactionTableAdapter.Dispose();
                _bankingDetailsTableAdapter.Dispose();
                _empPayEventAllocTableAdapter.Dispose();
            }
        }
		#region Nested Class

        /// <summary>
        /// Per-account values cached by LoadAccountTypeList. ParentPtr drives the parent walks,
        /// IsCredit the sign flip, and AllowUpdateOpeningBalance the opening balance updates.
        /// </summary>
        private class AccountInfo
		{
		    public int RecordId;
            public AccountType Type;
            public int ParentPtr;
            public bool IsCredit;
		    public bool AllowUpdateOpeningBalance;
		}
		#endregion
	}
}
