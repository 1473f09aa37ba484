/*
 * Builds the ordered list of upgrade steps that move a legacy data file into a new database, and
 * holds static state shared across one migration run. The constructor opens one super file at the
 * source repository path. Every table-reading step gets a PrmTableDataAccessor over that same open
 * file, and some accessors also take a record-type value. CreateStepList numbers steps by
 * incrementing StepNumber as each one is created, in this order: database creation, table
 * migrations, post-migration steps, then temp-table and constraint steps. The constructor
 * allocates most shared maps and ResetState nulls them, while Dispose or ClosePrmFile closes the
 * file.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.Common;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Adds one instance-owned resource to the inherited step-building contract: the open super
    /// file. All other state here is static, so constructing a second helper replaces the
    /// collections the first one allocated.
    /// </summary>
    internal class UpgradeVersionLegacyToV1Helper : UpgradeVersionHelper
    {
        /// <summary>
        /// Guards Dispose(bool) so the super file is closed and disposed at most once, even if
        /// Dispose is called repeatedly.
        /// </summary>
        protected bool IsDisposed = false;
        
        // This cache dictionary structure is used to optmize the transaction migration.
        private static Dictionary<int ,List<JCashRecordMap>> _cashJobMap;
        /// <summary>
        /// Maps an int key to a nullable int; a null value is a valid stored entry, distinct from a
        /// missing key.
        /// </summary>
        private static Dictionary<int, int?> _cashCategoryMap;
        /// <summary>
        /// These two string-keyed maps, along with the cash category map and the cash job map, are
        /// handed as live references to JCashCategoryMigrateStep and are exposed through the static
        /// getters below.
        /// </summary>
        private static Dictionary<string, bool> _jobReimbursedMap;
        private static Dictionary<string, bool> _jobReimbursedSPMap;

        /// <summary>
        /// The public statics from here down are shared by every instance and are reachable without
        /// a helper reference. The constructor allocates some of them; ResetState returns all of
        /// them to null, zero, false or default.
        /// </summary>
        public static Dictionary<int, CashEventInfo> CashEventIdMapper;
        public static Dictionary<int, List<OrderDepositInfo>> OrderDepositList;
        public static Dictionary<int, int?> SalePurchaseEventIdMapper;
        public static List<int> TermsDataPremierIds;
        public static List<int> DepositedEventIds;
        public static List<int> PaymentMethodIds;

        /// <summary>
        /// Nullable so "not yet known" is distinct from any real id; both the constructor and
        /// ResetState set it back to null.
        /// </summary>
        public static int? LocalCurrencyId { get; set; }

        /// <summary>
        /// The constructor sets this to false; it is not among the fields ResetState touches.
        /// </summary>
        public static bool IsMultiCurrencyEnabled { get; set; }

        /// <summary>
        /// GetCurrencyFromMapper reads this map, and an id with no entry there makes it throw
        /// rather than return null.
        /// </summary>
        public static Dictionary<int, CurrencyInfo> CurrencyIdMapper;
        public static List<int> TradeCreditorAccounts;
        public static List<int> TradeDebtorAccounts;
        public static int DefaultGSTPaidAcct;
        public static int DefaultGSTCollectedAcct;
        public static int DefaultItemTaxCodeId;
        public static DateTime? PayrollTaxRevDate;
        public static bool PayrollInfo;
        public static bool PayrollTaxTable;
        public static List<int> CurrencyExchangeAccountList;
        public static Dictionary<int, PrmAccountInfo> CurrencyExchangeAccountMap;
        public static List<int[]> PremPRLstMap;

        /// <summary>
        /// Of the fiscal and purge values in this block, only PremierDatafileIs13Period is assigned
        /// by the constructor. The rest keep whatever they held before, which after ResetState is
        /// zero or null.
        /// </summary>
        public static int PremierCurrentPayrolYear;
        public static int PremierCurrentFiscalYear;
        public static int PremierLastFiscalMonth;
        public static int PremierFirstFiscalMonth;
        public static DateTime? PremierConversionDate;
        public static bool PremierDatafileIs13Period;
        public static DateTime? PremierPurgeDate;
        public static DateTime? PurgeEntireInvoiceDate;
        public static DateTime? PurgeEntireBillDate;
        public static Dictionary<string, decimal> Account13PeriodAmount;
        public static Dictionary<int, decimal> AccountOpenBalance;
        public static Dictionary<int, List<FinancialChargeDetail>> FinancialChargedList;
        public static Dictionary<string, List<int>> ActivitySlipInvoiceMap;

        public static Dictionary<int, int> PRCategoryIdTypeMap;
        public static Dictionary<int, int[]> PRSuperannuationExpenseOrExpensePayrollAcctMap;
        public static Dictionary<int, List<int>> PayrollCategoryLinkedCat;
        public static Dictionary<int, short> ItemTypeMap;
        public static Dictionary<int, decimal> ItemAverageCostMap;
        public static Dictionary<int, int?> CompanyDefaultAccountMap;
        public static Dictionary<int, double> PurchasedItemRatio;
        public static Dictionary<int, double> SoldItemRatio;

        public static Dictionary<int, List<TimeSheetEntry>> CashEventTimeSheetTransMap;
        public static Dictionary<int, List<ActivityEntry>> CashEventActivityTransMap;
        public static Dictionary<string, decimal> CashMonthYearCardPRCatMap;

        /// <summary>
        /// Filled by the constructor from the open file's version data, so it reflects the file
        /// opened by the most recently constructed helper.
        /// </summary>
        public static short DataComplianceRegion;
        /// <summary>
        /// RunCheck writes IsBasic on this value before the pre-migration check runs; ResetState
        /// replaces it with default(PremierProductInfo).
        /// </summary>
        public static PremierProductInfo PremierProductCode;
        public static string PremierImageSecondaryStoredDirectory;
        public static int? BaseSalaryCategoryId;
        public static int? BaseHourlyCategoryId;

        /// <summary>
        /// Read by GetSourcePath during construction, so it must be assigned before the super file
        /// is created.
        /// </summary>
        private readonly IRepositoryDetails _sourceRepository;
        /// <summary>
        /// Opened in the constructor and stays open across step creation until ClosePrmFile or
        /// Dispose closes it.
        /// </summary>
        private readonly ISuperFile _superFile;

        /// <summary>
        /// Each constant is passed as the third argument to PrmTableDataAccessor. The same file is
        /// read with different values by different steps: Misc with the company, user, baslink and
        /// report-filter values. Cards is read with the customer, vendor and employee values, and
        /// JobHistory with the job and category history values.
        /// </summary>
        private const int MISC_COMPANY_TYPE = 2;
        private const int CUST_TYPE = 15;
        private const int VEND_TYPE = 16;
        private const int EMP_TYPE = 17;
        private const int MISC_USER_TYPE = 52;
        private const int MISC_BASLINK_TYPE = 126   ;
        private const int MISC_REPFILT_TYPE = 129;
        private const int JOB_HIST_TYPE = 51;
        private const int CATEGORY_HIST_TYPE = 131;
        /// <summary>
        /// Returns the shared statics to empty values between runs. It is static and never touches
        /// the super file or IsDisposed, which belong to an instance. A helper constructed
        /// afterwards allocates fresh collections again.
        /// </summary>
        public static void ResetState()
        {
            _cashJobMap = null;
            _cashCategoryMap = null;
            _jobReimbursedMap = null;
            _jobReimbursedSPMap = null;
            CashEventIdMapper = null;
            OrderDepositList = null;
            SalePurchaseEventIdMapper = null;
            TermsDataPremierIds = null;
            DepositedEventIds = null;
            PaymentMethodIds = null;
            LocalCurrencyId = null;
            DefaultGSTPaidAcct = 0;
            DefaultGSTCollectedAcct = 0;
            DefaultItemTaxCodeId = 0;
            PayrollTaxRevDate = null;
            PayrollInfo = false;
            PayrollTaxTable = false;
            CurrencyExchangeAccountList = null;
            CurrencyExchangeAccountMap = null;
            PremPRLstMap = null;
            PremierCurrentPayrolYear = 0;
            PremierCurrentFiscalYear = 0;
            PremierLastFiscalMonth = 0;
            PremierFirstFiscalMonth = 0;
            PremierConversionDate = null;
            PremierDatafileIs13Period = false;
            PremierPurgeDate = null;
            PurgeEntireInvoiceDate = null;
            PurgeEntireBillDate = null;
            Account13PeriodAmount = null;
            AccountOpenBalance = null;
            FinancialChargedList = null;
            ActivitySlipInvoiceMap = null;
            PRCategoryIdTypeMap = null;
            PRSuperannuationExpenseOrExpensePayrollAcctMap = null;
            PayrollCategoryLinkedCat = null;
            ItemTypeMap = null;
            ItemAverageCostMap = null;
            CompanyDefaultAccountMap = null;
            PurchasedItemRatio = null;
            SoldItemRatio = null;
            CashEventTimeSheetTransMap = null;
            CashEventActivityTransMap = null;
            CashMonthYearCardPRCatMap = null;
            DataComplianceRegion = 0;
            // default(...) is used so the reset works whatever PremierProductInfo is declared as.
            PremierProductCode = default(PremierProductInfo);
            PremierImageSecondaryStoredDirectory = null;
            BaseSalaryCategoryId = null;
            BaseHourlyCategoryId = null;
            CurrencyIdMapper = null;
            TradeCreditorAccounts = null;
            TradeDebtorAccounts = null;
        }

        /// <summary>
        /// Opens the source file immediately, so a helper that is never disposed leaves the file
        /// open. Every construction also resets the per-run collections and flags.
        /// </summary>
        public UpgradeVersionLegacyToV1Helper(IRepositoryDetails sourceRepository, int firstStepNumber, Version productVersion, int featureSetMask)
            : base(firstStepNumber, productVersion, featureSetMask)
        {
            // Must come before the super file is created, because GetSourcePath reads this field
            // to build the path.
            _sourceRepository = sourceRepository;
            _superFile = CSuperFile.CreateSuperFile(GetSourcePath()); //Start using the Super File
            _superFile.Open();
            // Allocating these here means a new run starts with empty lists, not ones left over
            // from an earlier helper.
            TermsDataPremierIds = new List<int>();
            DepositedEventIds = new List<int>();
            PaymentMethodIds = new List<int>();
            _cashCategoryMap = new Dictionary<int, int?>();
            _jobReimbursedMap = new Dictionary<string, bool>();
            _jobReimbursedSPMap = new Dictionary<string, bool>();
            // LocalCurrencyId and IsMultiCurrencyEnabled start unset and disabled for each new
            // helper.
            LocalCurrencyId = null;
            IsMultiCurrencyEnabled = false;
            CurrencyExchangeAccountList = new List<int>();
            CurrencyExchangeAccountMap = new Dictionary<int, PrmAccountInfo>();
            ActivitySlipInvoiceMap = new Dictionary<string, List<int>>();
           
            CashEventIdMapper = new Dictionary<int, CashEventInfo>();
            OrderDepositList = new Dictionary<int, List<OrderDepositInfo>>();
            SalePurchaseEventIdMapper = new Dictionary<int, int?>();
            CompanyDefaultAccountMap = new Dictionary<int, int?>();
            PremierDatafileIs13Period = false;
            CashEventTimeSheetTransMap = new Dictionary<int, List<TimeSheetEntry>>();
            CashEventActivityTransMap = new Dictionary<int, List<ActivityEntry>>();
            CashMonthYearCardPRCatMap = new Dictionary<string, decimal>();
            // The same instance is later passed to JCashCategoryMigrateStep and returned by
            // GetCashJobMap. Replacing it here cuts off any step built by an earlier helper from
            // the new map.
            _cashJobMap = new Dictionary<int, List<JCashRecordMap>>();

            ItemTypeMap = new Dictionary<int, short>();
            ItemAverageCostMap = new Dictionary<int, decimal>();
            // Has to run after the super file is created and opened above, because
            // GetComplianceRegionSetting reads the file's version data. If _superFile were still
            // null it would yield 0.
            DataComplianceRegion = GetComplianceRegionSetting();
            PremierImageSecondaryStoredDirectory = string.Empty;

            BaseSalaryCategoryId = null;
            BaseHourlyCategoryId = null;
            CurrencyIdMapper = new Dictionary<int, CurrencyInfo>();
            TradeCreditorAccounts = new List<int>();
            TradeDebtorAccounts = new List<int>();
        }

        /// <summary>
        /// Runs the pre-migration checks against the already-open super file. The destination
        /// repository argument is not used here.
        /// </summary>
        public override void RunCheck(IRepositoryDetails destinationRepository)
        {
            // Sets the basic/non-basic flag from the original file extension before
            // PreMigrateChecking is created, so the flag is in place while the checks run.
            PremierProductCode.IsBasic = GetIsBasicDataFile();
            // Initialise must run before Process; the using block disposes the processor even if
            // Process throws, while the super file itself stays open.
            using (var processor = new PreMigrateChecking(_superFile))
            {
                processor.Initialise();
                processor.Process();
            }
        }

        /// <summary>
        /// Returns the live map, not a copy, so entries added by the step that received it are
        /// visible to callers. The result is null after ResetState until a helper is constructed.
        /// </summary>
        public static Dictionary<int, List<JCashRecordMap>> GetCashJobMap()
        {
            return _cashJobMap;
        }

        public static Dictionary<int, int?> GetCashCategoryMap()
        {
            return _cashCategoryMap;
        }

        public static Dictionary<string, bool> GetJobReimbursedMap()
        {
            return _jobReimbursedMap;
        }

        public static Dictionary<string, bool> GetJobReimbursedSPMap()
        {
            return _jobReimbursedSPMap;
        }

        /// <summary>
        /// Decides the data file kind from the extension of UpgradeUtility.OriginalFilePath, not
        /// from the source repository path. Any extension other than .MYO counts as basic; the
        /// comparison ignores case.
        /// </summary>
        private static bool GetIsBasicDataFile()
        {
            string fileExtension = System.IO.Path.GetExtension(UpgradeUtility.OriginalFilePath);

            // Examples: "co.myo" compares equal, so the result is false; "co.prm" gives true; a
            // path with no extension gives true, because GetExtension returns an empty string that
            // differs from ".MYO".
            return string.Compare(fileExtension, ".MYO", StringComparison.InvariantCultureIgnoreCase) != 0;
        }

        /// <summary>
        /// Looks up the migrated currency for a source currency id. A missing key throws
        /// HuxleyUpgraderException with UpgradeUnknownCurrency instead of returning a default.
        /// </summary>
        public static CurrencyInfo GetCurrencyFromMapper(int prmCurrencyId)
        {
            if (!CurrencyIdMapper.ContainsKey(prmCurrencyId))
            {
                throw new HuxleyUpgraderException(ExceptionCodes.UpgradeUnknownCurrency);
            }

            return CurrencyIdMapper[prmCurrencyId];
        }

        /// <summary>
        /// Only builds step objects; nothing migrates until the caller runs them. Each step gets
        /// the current StepNumber and then increments it. If StepNumber is 1 on entry, creation
        /// gets 1, the 46 migration steps get 2 to 47 and the 15 post-migration steps get 48 to 62.
        /// The drop, foreign-key and check steps then get 63, 64 and 65.
        /// </summary>
        public override IEnumerable<UpgradeStep> CreateStepList(IRepositoryDetails destinationRepository, bool overwriteExistingDb)
        {
            if (!overwriteExistingDb)
            {
                // The destination name is adjusted before any step is created, so every step below
                // receives the repository object with the final name.
                destinationRepository.Name = DbCeManager.GetValidDbName(destinationRepository.Name);
            }

            var steps = new List<UpgradeStep>
            {
                new DbCreationUpgradeStep(destinationRepository, StepNumber++, overwriteExistingDb, ProductVersion, FeatureSetMask)
            };
            // Migration steps must be added before post-migration steps, both for StepNumber order
            // and because the post steps work on tables the migration steps fill.
            steps.AddRange(AddMigrationsSteps(destinationRepository, _superFile));
            steps.AddRange(AddPostMigrationsSteps(destinationRepository, _superFile));
           
            // The temp-table drop and constraint steps come last, so foreign keys are added and
            // checked only after all data, including post-migration fixes, is in place.
            steps.Add(new DbDropTempMigratorTables(destinationRepository, StepNumber++));
            steps.Add(new DbInsertFKConstraintsUpgradeStep(destinationRepository, StepNumber++));
            steps.Add(new DbCheckConstraintsUpgradeStep(destinationRepository, StepNumber++));

            return steps;
        }

        /// <summary>
        /// Standard dispose pattern: the real work is in Dispose(bool), and SuppressFinalize
        /// follows it.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the source file without disposing the helper. The IsFileOpened check makes
        /// repeated calls harmless.
        /// </summary>
        public override void ClosePrmFile()
        {
            if (_superFile.IsFileOpened())
            {
                _superFile.Close();
            }
        }

        /// <summary>
        /// When disposing is false, nothing is released and the helper is only marked disposed.
        /// IsDisposed is set in both cases so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Close then Dispose on the same super file; the cast is needed because
                    // Dispose is reached through IDisposable.
                    _superFile.Close();
                    ((IDisposable)_superFile).Dispose();
                }
                IsDisposed = true;
            }
        }

        /// <summary>
        /// The collection initializer runs its entries in written order, so each factory call reads
        /// StepNumber after the previous entry incremented it. Every accessor wraps the same open
        /// superFile, so reordering entries renumbers every step that follows.
        /// </summary>
        private IEnumerable<UpgradeStep> AddMigrationsSteps(IRepositoryDetails destRepository, ISuperFile superFile)
        {
            var retList = new List<UpgradeStep>
            {
                GetAlphaTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCommentsTableMigrationStep(destRepository, StepNumber++, superFile),
                GetMemoTableMigrateStep(destRepository, StepNumber++, superFile),
                GetAddressTableMigrationStep(destRepository, StepNumber++, superFile),
                GetTermsTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCompanyTableMigrateStep(destRepository, StepNumber++, superFile),
                GetCurrencyTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCurrencyTagTableMigrationStep(destRepository, StepNumber++, superFile),
                GetTaxCodeTableMigrationStep(destRepository, StepNumber++, superFile),
                GetTaxInformationTableMigrationStep(destRepository, StepNumber++, superFile), //Migrating BankDetails(Payee) occurs here
                GetBaslinkOptionsMigrateStep(destRepository, StepNumber++, superFile),
                GetUsersTableMigrateStep(destRepository, StepNumber++, superFile),
                GetAccountTableMigrationStep(destRepository, StepNumber++, superFile),
                GetPRListTableMigrateStep(destRepository, StepNumber++, superFile),  //migrating Payroll Categories -> Wage, Payroll Leave, Payroll expenses
                GetPRTaxTableTableMigrateStep(destRepository, StepNumber++, superFile), //Payrll tax tables
                GetPRCategoryTableMigrateStep(destRepository, StepNumber++, superFile),
                GetBusinessCalendarTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCardsTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCustSellingDetTableMigrationStep(destRepository, StepNumber++, superFile),
                GetSuppBuyingDetTableMigrationStep(destRepository, StepNumber++, superFile),
                GetSupPaymentDetTableMigrationStep(destRepository, StepNumber++, superFile),
                GetEmpPayAllocTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCashTransactionTableMigrationStep(destRepository, StepNumber++, superFile), //also this is cashevent step, wont works unless you do post migrate steps
                GetPRHistoryTableMigrateStep(destRepository, StepNumber++, superFile),
                GetConsolidatedTaxCodesTableMigrationStep(destRepository, StepNumber++, superFile),
                GetInventoryItemTableMigrationStep(destRepository, StepNumber++, superFile),
                GetItemSaleHistoryTableMigrationStep(destRepository, StepNumber++, superFile),
                GetItemAutoBuildTableMigrateStep(destRepository,  StepNumber++, superFile),
                GetJCashTableMigrateStep(destRepository, StepNumber++, superFile),
                GetJobTableMigrateStep(destRepository, StepNumber++, superFile),
                GetJobHistTableMigrationStep(destRepository, StepNumber++, superFile),
                GetCategoryRegisterTableMigrationStep(destRepository, StepNumber++, superFile),
                GetLocationTableMigrateStep(destRepository, StepNumber++, superFile),
                GetSaleAndPurchaseTextTableMigrationStep(destRepository, StepNumber++, superFile),
                GetRecurringSalesTableMigrationStep(destRepository, StepNumber++, superFile),
                GetRecurringSalesLinesTableMigrationStep(destRepository, StepNumber++, superFile),
                GetRecurringCashTransactionTableMigrationStep(destRepository, StepNumber++, superFile),
                GetSaleAndPurchaseTableMigrationStep(destRepository, StepNumber++, superFile),
                GetSalesHistoryTableMigrationStep(destRepository, StepNumber++, superFile),
                GetSaleAndPurchaseLineTableMigrationStep(destRepository, StepNumber++, superFile),
                GetContactLogTableMigrationStep(destRepository, StepNumber++, superFile),
                GetActivitySlipTableMigrateStep(destRepository, StepNumber++, superFile),
                GetIdentifierSequenceTableMigrateStep(destRepository, StepNumber++, superFile),
                GetGSTReturnMigrateStep(destRepository, StepNumber++, superFile),
                GetOtherMiscTypeStep(destRepository, StepNumber++, superFile),
                GetActivitySlipInvoiceMappingTableMigrateStep(destRepository, StepNumber++, superFile)
            };
            return retList;
        }

        /// <summary>
        /// Post-migration steps take no table accessor; only the inventory-event and transactions
        /// steps also receive the super file.
        /// </summary>
        private IEnumerable<UpgradeStep> AddPostMigrationsSteps(IRepositoryDetails destRepository, ISuperFile superFile)
        { 
            //Please this list in order
            var retList = new List<UpgradeStep>();

            retList.Add(GetCompanyDefaultFormTablePostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetSaleAndPurchaseOrderPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetSaleAndPurchaseTablePostMigrationStep(destRepository, StepNumber++));
            retList.Add(GetSaleAndPurchaseZeroAmountPostMigrationStep(destRepository, StepNumber++));
            retList.Add(GetInventoryEventPostMigrateStep(destRepository, StepNumber++, superFile));
            retList.Add(GetTransactionsPostMigrateStep(destRepository, StepNumber++, superFile));
            retList.Add(GetTaxCodePostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetSaleAndPurchaseAllocationPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetBankDepositPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetItemRegisterPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetJobRegisterPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetCategoryRegisterPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetCleanUpDataPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetFlagMigrationPostMigrateStep(destRepository, StepNumber++));
            retList.Add(GetUnitOfMeasurePostMigrateStep(destRepository, StepNumber++));

            // This clearing happens while the list is being built, before any step in it runs, so
            // these collections start the run empty. Clear keeps the same instances, so the
            // references already handed to JCashCategoryMigrateStep stay shared with the getters.
            SalePurchaseEventIdMapper.Clear();
            CashEventIdMapper.Clear();
            OrderDepositList.Clear();
            TermsDataPremierIds.Clear();
            DepositedEventIds.Clear();
            _cashCategoryMap.Clear();
            _jobReimbursedMap.Clear();
            _jobReimbursedSPMap.Clear();
            _cashJobMap.Clear();

            return retList;
        }

        private static AccountTableMigrateStep GetAccountTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new AccountTableMigrateStep(new PrmTableDataAccessor(eFileID.Chart, superFile), repositoryDetails, stepNumber);
        }

        private static AlphaTableMigrateStep GetAlphaTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new AlphaTableMigrateStep(new PrmTableDataAccessor(eFileID.Alpha, superFile), repositoryDetails, stepNumber);
        }

        private static CompanyTableMigrateStep GetCompanyTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // The company step receives the same extension-based basic flag that RunCheck stores
            // on PremierProductCode.
            bool isBasicDataFile = GetIsBasicDataFile();
            return new CompanyTableMigrateStep(new PrmTableDataAccessor(eFileID.Misc, superFile, MISC_COMPANY_TYPE), repositoryDetails, stepNumber,
                isBasicDataFile);
        }

        private static BaslinkOptionsMigrateStep GetBaslinkOptionsMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new BaslinkOptionsMigrateStep(new PrmTableDataAccessor(eFileID.Misc, superFile, MISC_BASLINK_TYPE), repositoryDetails, stepNumber);
        }

        /// <summary>
        /// Reads the Misc file with the report-filter record value.
        /// </summary>
        private static NZGSTReturnOptionMigrateStep GetGSTReturnMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new NZGSTReturnOptionMigrateStep(new PrmTableDataAccessor(eFileID.Misc, superFile, MISC_REPFILT_TYPE), repositoryDetails, stepNumber);
        }

        private static OtherMiscTableMigrationStep GetOtherMiscTypeStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // Reads the Misc file with no record value, unlike the company, baslink, user,
            // report-filter and identifier-sequence steps, which all pass one.
            return new OtherMiscTableMigrationStep(new PrmTableDataAccessor(eFileID.Misc, superFile), repositoryDetails, stepNumber);
        }

        private static JobTableMigrateStep GetJobTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new JobTableMigrateStep(new PrmTableDataAccessor(eFileID.Jobs, superFile), repositoryDetails, stepNumber);
        }

        private static JCashCategoryMigrateStep GetJCashTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // The only step given the four private cache maps; it receives the live instances,
            // which the static getters return as well.
            return new JCashCategoryMigrateStep(new PrmTableDataAccessor(eFileID.JCashJetMap, superFile), repositoryDetails, stepNumber,
                _cashCategoryMap, _jobReimbursedMap, _jobReimbursedSPMap, _cashJobMap);
        }

        private static UsersTableMigrateStep GetUsersTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new UsersTableMigrateStep(new PrmTableDataAccessor(eFileID.Misc, superFile, MISC_USER_TYPE), repositoryDetails, stepNumber);
        }

        private static RecurringCashTransactionTableMigrateStep GetRecurringCashTransactionTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new RecurringCashTransactionTableMigrateStep(new PrmTableDataAccessor(eFileID.RecurringJET, superFile), repositoryDetails, stepNumber);
        }

        private static RecurringSalesTableMigrateStep GetRecurringSalesTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new RecurringSalesTableMigrateStep(new PrmTableDataAccessor(eFileID.RecurringSaleInvoices, superFile), repositoryDetails, stepNumber);
        }

        private static RecurringSalesLinesTableMigrateStep GetRecurringSalesLinesTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // Like several other steps here, this one receives the super file directly as well as
            // through its accessor.
            return new RecurringSalesLinesTableMigrateStep(new PrmTableDataAccessor(eFileID.RecurringSaleJournal, superFile), repositoryDetails, stepNumber, superFile);
        }

        private static SaleHistoryTableMigrateStep GetSalesHistoryTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new SaleHistoryTableMigrateStep(new PrmTableDataAccessor(eFileID.SalesHistory, superFile), repositoryDetails, stepNumber, superFile);
        }

        private static AddressTableMigrateStep GetAddressTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new AddressTableMigrateStep(new PrmTableDataAccessor(eFileID.AddressDetails, superFile), repositoryDetails, stepNumber);
        }

        private static BusinessCalendarTableMigrateStep GetBusinessCalendarTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new BusinessCalendarTableMigrateStep(new PrmTableDataAccessor(eFileID.BusinessCal, superFile),
                                                        repositoryDetails, stepNumber);
        }

        private static CardsTableMigrateStep GetCardsTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // Reads the Cards file with no record value, while the customer, supplier and employee
            // detail steps below read the same file with one.
            return new CardsTableMigrateStep(new PrmTableDataAccessor(eFileID.Cards, superFile), repositoryDetails, stepNumber, superFile);
        }

        private static CustomerSellingDetailsTableMigrateStep GetCustSellingDetTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new CustomerSellingDetailsTableMigrateStep(new PrmTableDataAccessor(eFileID.Cards, superFile, CUST_TYPE),
                repositoryDetails, stepNumber);
        }

        /// <summary>
        /// The supplier buying-details and supplier payment-details steps read the same file with
        /// the same vendor value.
        /// </summary>
        private static SupplierBuyingDetailsTableMigrateStep GetSuppBuyingDetTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new SupplierBuyingDetailsTableMigrateStep(new PrmTableDataAccessor(eFileID.Cards, superFile, VEND_TYPE),
                repositoryDetails, stepNumber);
        }

        private static SupplierPaymentDetailsMigrateStep GetSupPaymentDetTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new SupplierPaymentDetailsMigrateStep(new PrmTableDataAccessor(eFileID.Cards, superFile, VEND_TYPE),
                repositoryDetails, stepNumber);
        }

        private static EmployeePayAllocationTableMigrateStep GetEmpPayAllocTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new EmployeePayAllocationTableMigrateStep(new PrmTableDataAccessor(eFileID.Cards, superFile, EMP_TYPE),
                repositoryDetails, stepNumber);
        }

        private static LocationTableMigrateStep GetLocationTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new LocationTableMigrateStep(new PrmTableDataAccessor(eFileID.Locations, superFile), repositoryDetails, stepNumber);
        }

        private static TaxCodeTableMigrateStep GetTaxCodeTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new TaxCodeTableMigrateStep(new PrmTableDataAccessor(eFileID.TaxRateTables, superFile), repositoryDetails, stepNumber);
        }

        private static TaxInformationTableMigrateStep GetTaxInformationTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new TaxInformationTableMigrateStep(new PrmTableDataAccessor(eFileID.TaxAuthorities, superFile), repositoryDetails, stepNumber);
        }

        private static TermsTableMigrateStep GetTermsTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new TermsTableMigrateStep(new PrmTableDataAccessor(eFileID.InvoiceText, superFile), repositoryDetails, stepNumber);
        }

        private static MemoTableMigrateStep GetMemoTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new MemoTableMigrateStep(new PrmTableDataAccessor(eFileID.Memos, superFile), repositoryDetails, stepNumber);
        }

        private static InventoryItemTableMigrateStep GetInventoryItemTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new InventoryItemTableMigrateStep(new PrmTableDataAccessor(eFileID.StockItems, superFile), repositoryDetails, stepNumber);
        }

        private static ItemSaleHistoryTableMigrateStep GetItemSaleHistoryTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new ItemSaleHistoryTableMigrateStep(new PrmTableDataAccessor(eFileID.Journal, superFile), repositoryDetails, stepNumber);
        }

        private static ItemAutoBuildTableMigrateStep  GetItemAutoBuildTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new ItemAutoBuildTableMigrateStep(new PrmTableDataAccessor(eFileID.AutoItems, superFile), repositoryDetails, stepNumber);
        }

        private static CashTransactionTableMigratorStep GetCashTransactionTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // Receives the super file as well as the accessor; see the inline note in
            // AddMigrationsSteps about its dependence on the post-migration steps.
            return new CashTransactionTableMigratorStep(new PrmTableDataAccessor(eFileID.JET, superFile), repositoryDetails, stepNumber, superFile); //Also CashEvent
        }

        private static ConsolidatedTaxCodesMigrateStep GetConsolidatedTaxCodesTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new ConsolidatedTaxCodesMigrateStep(new PrmTableDataAccessor(eFileID.ConsolidatedTaxCodes, superFile), repositoryDetails, stepNumber);
        }

        private static ContactLogTableMigrateStep GetContactLogTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new ContactLogTableMigrateStep(new PrmTableDataAccessor(eFileID.ContactLog, superFile), repositoryDetails, stepNumber);
        }

        private static CurrencyTableMigrateStep GetCurrencyTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new CurrencyTableMigrateStep(new PrmTableDataAccessor(eFileID.ACCCURRENCY, superFile), repositoryDetails, stepNumber);
        }

        private static CurrencyTagTableMigrateStep GetCurrencyTagTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new CurrencyTagTableMigrateStep(new PrmTableDataAccessor(eFileID.CURTAG, superFile), repositoryDetails, stepNumber);
        }

        private static CommentsTableMigrateStep GetCommentsTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new CommentsTableMigrateStep(new PrmTableDataAccessor(eFileID.Comments, superFile), repositoryDetails, stepNumber);
        }
       
        private static SaleAndPurchaseTextMigrateStep GetSaleAndPurchaseTextTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new SaleAndPurchaseTextMigrateStep(new PrmTableDataAccessor(eFileID.IVCTEXT, superFile), repositoryDetails, stepNumber);
        }

        private static SaleAndPurchaseMigrateStep GetSaleAndPurchaseTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // The sale-and-purchase header step reads the Invoices file, while the line step below
            // reads PurchaseInvoices.
            return new SaleAndPurchaseMigrateStep(new PrmTableDataAccessor(eFileID.Invoices, superFile), repositoryDetails, stepNumber); //Invoice
        }

        private static SaleAndPurchaseLineMigrateStep GetSaleAndPurchaseLineTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new SaleAndPurchaseLineMigrateStep(new PrmTableDataAccessor(eFileID.PurchaseInvoices, superFile), repositoryDetails, stepNumber, superFile);    //PINV
        }

        /// <summary>
        /// Post-migration factories pass only the repository and number, because these steps do not
        /// read from the source file.
        /// </summary>
        private static SaleAndPurchaseTransactionsPostMigrateStep GetSaleAndPurchaseTablePostMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new SaleAndPurchaseTransactionsPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static CompanyDefaultFormTablePostMigrateStep GetCompanyDefaultFormTablePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new CompanyDefaultFormTablePostMigrateStep(repositoryDetails, stepNumber);
        }

        private static SaleAndPurchaseZeroAmountPostMigrateStep GetSaleAndPurchaseZeroAmountPostMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new SaleAndPurchaseZeroAmountPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static SaleAndPurchaseOrderPostMigrateStep GetSaleAndPurchaseOrderPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new SaleAndPurchaseOrderPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static InventoryTransactionMigrationStep GetInventoryEventPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new InventoryTransactionMigrationStep(repositoryDetails, stepNumber, superFile);
        }

        /// <summary>
        /// One of only two post-migration steps given the super file.
        /// </summary>
        private static TransactionsPostMigrateStep GetTransactionsPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new TransactionsPostMigrateStep(repositoryDetails, stepNumber, superFile);
        }

        private static TaxCodePostMigrateStep GetTaxCodePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new TaxCodePostMigrateStep(repositoryDetails, stepNumber);
        }

        private static SaleAndPurchaseAllocationPostMigrateStep GetSaleAndPurchaseAllocationPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new SaleAndPurchaseAllocationPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static CleanUpDataPostMigrateStep GetCleanUpDataPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new CleanUpDataPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static IdentifierSequenceTableMigratorStep GetIdentifierSequenceTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // Reads the same Misc file with the same record value as the company step, so both
            // steps see the same records.
            return new IdentifierSequenceTableMigratorStep(new PrmTableDataAccessor(eFileID.Misc, superFile, MISC_COMPANY_TYPE), repositoryDetails, stepNumber);
        }

        private static PRTaxTableMigrateStep GetPRTaxTableTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // Takes the super file before the repository, a different argument order from the
            // other steps. The enum member is cast to short to match the accessor's record-value
            // parameter.
            return new PRTaxTableMigrateStep(new PrmTableDataAccessor(eFileID.PayrollTaxTables, superFile, (short)eMiscRecords.psPRTAXHIST), superFile, repositoryDetails, stepNumber);
        }

        private static PRCategoryTableMigrateStep GetPRCategoryTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new PRCategoryTableMigrateStep(new PrmTableDataAccessor(eFileID.PayCategories, superFile), repositoryDetails, stepNumber,
                                                  superFile); //PRCategories
        }

        private static PRHistoryTableMigrateStep GetPRHistoryTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new PRHistoryTableMigrateStep(new PrmTableDataAccessor(eFileID.PRHistory, superFile), repositoryDetails, stepNumber);
        }

        private static PRListTableMigrateStep GetPRListTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new PRListTableMigrateStep(new PrmTableDataAccessor(eFileID.PayItems, superFile), repositoryDetails, stepNumber, superFile);  //PRLIST Categories
        }

        private static JobHistTableMigrateStep GetJobHistTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            // The job-history and category-register steps both read the JobHistory file and differ
            // only in the record value passed.
            return new JobHistTableMigrateStep(new PrmTableDataAccessor(eFileID.JobHistory, superFile, JOB_HIST_TYPE),  
                repositoryDetails, stepNumber, superFile); //JobHist
        }

        private static BankDepositPostMigrateStep GetBankDepositPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new BankDepositPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static ItemRegisterPostMigrateStep GetItemRegisterPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new ItemRegisterPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static JobRegisterPostMigrateStep GetJobRegisterPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new JobRegisterPostMigrateStep(repositoryDetails, stepNumber);
        }

        private static ActivitySlipTableMigrateStep GetActivitySlipTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new ActivitySlipTableMigrateStep(new PrmTableDataAccessor(eFileID.ActivitySlips, superFile), repositoryDetails, stepNumber);
        }

        private static ActivitySlipInvoiceMappingMigrateStep GetActivitySlipInvoiceMappingTableMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new ActivitySlipInvoiceMappingMigrateStep(new PrmTableDataAccessor(eFileID.SINVASLPX, superFile), repositoryDetails, stepNumber);
        }

        private static FlagMigrationStep GetFlagMigrationPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new FlagMigrationStep(repositoryDetails, stepNumber);
        }

        private static CategoryRegisterTableMigrateStep GetCategoryRegisterTableMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
        {
            return new CategoryRegisterTableMigrateStep(new PrmTableDataAccessor(eFileID.JobHistory, superFile, CATEGORY_HIST_TYPE),
                                                        repositoryDetails, stepNumber, superFile); //JobHist
        }

        private static CategoryRegisterTablePostMigrateStep GetCategoryRegisterPostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new CategoryRegisterTablePostMigrateStep(repositoryDetails, stepNumber);
        }

        private static UnitOfMeasurePostMigrateStep GetUnitOfMeasurePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
        {
            return new UnitOfMeasurePostMigrateStep(repositoryDetails, stepNumber);
        }

        /// <summary>
        /// Joins Location and Name with the platform separator: Location "dir" and Name "co.myo"
        /// give "dir" + separator + "co.myo". Without a source repository it returns an empty
        /// string.
        /// </summary>
        private string GetSourcePath()
        {
            if (_sourceRepository != null)
            {
                return _sourceRepository.Location + System.IO.Path.DirectorySeparatorChar + _sourceRepository.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the compliance region from the open file's version data and narrows it to short.
        /// If the file object is null it returns 0.
        /// </summary>
        private short GetComplianceRegionSetting()
        {
            return _superFile != null ? (short)_superFile.FileVersion.ComplianceRegion : (short)0;
        }
    }
}
