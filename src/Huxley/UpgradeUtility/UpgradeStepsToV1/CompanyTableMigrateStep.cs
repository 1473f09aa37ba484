/*
 * Copies the company record of a source data file, read row by row through PrmTableAccessor, into
 * many destination tables of a SQL Server Compact database through typed table adapters that all
 * share DestDbCeConnection. The constructor binds every adapter to that connection. Migrate loads
 * the terms, custom field, custom list and tag tables once, then for each source row validates and
 * clamps the values and writes company info, default accounts, price levels, preferences, licence,
 * file data, settings, payroll, custom field, custom list and tag rows. It also stores values such
 * as fiscal year, purge dates and payroll category ids on the static
 * UpgradeVersionLegacyToV1Helper, where other code can read them. Out-of-range values are replaced
 * and noted in UpgradeLogging.WarningList, while a fiscal year before December 1753 stops the step
 * with HuxleyUpgraderException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Security.Cryptography;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountingPropertiesDataSetTableAdapters;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSet;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyDefaultAccountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyInfoDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyPreferencesDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanySettingsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyDataSetTableAdapters;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomFieldDataSet;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomFieldDataSetTableAdapters;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListDataSet;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ElectronicReportingSpecificationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ElectronicReportingSpecificationDataTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.FileDataDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.LicenceDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PayrollSettingsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentSummaryCompanyContactDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentSummaryCompanyDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentSummarySessionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PriceLevelDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ReportablePaymentSummaryFieldDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.StatePayrollTaxDataSetTableAdapters;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.TagDataSet;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TagDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.Utilities;
using Version = System.Version;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Migration step that overrides Migrate and Dispose of MigrateStep and relies on the base
    /// class for PrmTableAccessor, DestDbCeConnection, AlphaDataTable, EventDetails and
    /// UpgraderStatusChanged. The only instance state is the set of adapters created in the
    /// constructor, the compliance region, the business-basic flag and the handle that keeps the
    /// terms table alive for lookups during Migrate.
    /// </summary>
    internal class CompanyTableMigrateStep : MigrateStep
    {
        #region GET MY OBJECT END IMPLEMENT IT .MAKE IT READONLY.

        /// <summary>
        /// Each typed adapter below is created once per step and given DestDbCeConnection in the
        /// constructor, so every Insert and Update it issues goes through the destination
        /// connection owned by the base step rather than a connection of its own.
        /// </summary>
        private readonly CompanyDefaultAccountTableAdapter _companyDefAccountsTableAdapter;
        private readonly CompanyInfoTableAdapter _companyTableAdpter;
        private readonly CompanyPreferencesTableAdapter _companyPreferencesTableAdapter;
        private readonly LicenceTableAdapter _licenceTableAdapter;
        private readonly FileDataTableAdapter _fileDataTableAdapter;
        private readonly CompanySettingsTableAdapter _companySettingsTableAdapter;
        private readonly PayrollSettingsTableAdapter _payrollSettingTableAdapter;
        /// <summary>
        /// Insert calls on this adapter run six times per company row, and their return values are
        /// collected into a list that is later indexed by the source default price level.
        /// </summary>
        private readonly PriceLevelTableAdapter _priceLevelDataAdapter;
        private readonly CustomListTableAdapter _customListTableAdapter;
        private readonly CustomFieldTableAdapter _customFieldTableAdapter;
        /// <summary>
        /// Tag rows are never inserted here: Migrate loads the existing tag rows once and this
        /// adapter only writes back their changed Label values.
        /// </summary>
        private readonly TagTableAdapter _tagTableAdaptor;
        /// <summary>
        /// Used once, at the start of Migrate, to load the whole terms table into _termsTableHandle
        /// so that customer and supplier terms can be looked up by record id for every company row.
        /// </summary>
        private readonly TermTableAdapter _termTableAdapter;
        private readonly CurrencyTableAdapter _currencyTableAdapter;
        /// <summary>
        /// Receives one accounting properties row per company row, built from the convert date,
        /// fiscal month, fiscal year and the derived payroll conversion date.
        /// </summary>
        private readonly AccountingPropertiesTableAdapter _accountingPropertiesTableAdapter;
        /// <summary>
        /// Receives eight state payroll tax rows per company row, but only when the payroll setup
        /// flag in the coSetup bits is set.
        /// </summary>
        private readonly StatePayrollTaxTableAdapter _stateTaxTableAdapter;
        private readonly ElectronicReportingSpecificationTableAdapter _elecReportSpecTableAdapter;
        private readonly ElectronicReportingSpecificationDataTemplateTableAdapter _electRepSpecTemplateTableAdapter;
        private readonly ReportablePaymentSummaryFieldTableAdapter _reportPaymentSummaryTableAdapter;
        private readonly PaymentSummarySessionTableAdapter _paymentSummarySessionTableAdapter;
        private readonly PaymentSummaryCompanyContactDetailsTableAdapter _paymSumCompContactDetTableAdapter;
        private readonly PaymentSummaryCompanyDetailsTableAdapter _paymSumCompDetailsTableAdapter;
        /// <summary>
        /// Cast from the data file version in the constructor; it chooses how the company alpha
        /// record's address columns are mapped and is written to the licence row as the country
        /// code.
        /// </summary>
        private readonly ComplianceRegion _complianceRegion;

        #region Constraint Declaration
        /// <summary>
        /// Number of bits copied out of each of the six flag BitArray columns (coSetup and the five
        /// preference columns) into Boolean lists, so those lists can be indexed 0 through 31 in
        /// Migrate.
        /// </summary>
        private const short BITS_IN_4_BYTES = 32;

        /// <summary>
        /// Key of the byte-array column holding the company name; Migrate turns the bytes into a
        /// string with PrmDataUtility.ByteArrayToString before inserting it into the company info
        /// table.
        /// </summary>
        public const string COMP_NAME42 = "compName[42]";

        //CompanyDefaultAccount Constraints
        private const string DEFAULT_ACCOUNT = "defAccount";
        /// <summary>
        /// Key of a BitArray column whose bit i is written alongside the account read from
        /// "defAccount(i)", so bit positions line up with the 32 default account keys built in the
        /// loop.
        /// </summary>
        private const string NEED_DEFAULT_ACCOUNT = "needDefAcct";

        //CompanyPreferences Constraints
        private const string CO_PREFERENCES = "coPreferences";
        /// <summary>
        /// Keys of BitArray flag columns; each is expanded to a 32-entry Boolean list per row, and
        /// individual positions are passed positionally into the preferences and settings inserts.
        /// </summary>
        private const string MORE_CO_PREFERENCES = "moreCoPref";
        private const string CO_PREFERENCES3 = "CoPref3";
        private const string CO_PREFERENCES4 = "CoPref4";
        private const string CO_PREFERENCES5 = "CoPref5";
        /// <summary>
        /// Short value copied into the licence row as its maximum user count.
        /// </summary>
        private const string MAX_USERS = "maxUsers";
        /// <summary>
        /// Both are public keys: the registration bytes are only used when they are exactly 14
        /// bytes long and the serial number string is non-empty, in which case they produce the
        /// data file id.
        /// </summary>
        public const string REG_INFO14 = "regInfo[14]";
        public const string SERIAL_NUMBER14 = "serialNumber[14]";

        //CompanySetttings Constraints
        private const string CO_SETUP = "coSetup";
        /// <summary>
        /// Keys ending in "(n)" name indexed source columns; the range warnings in Migrate show
        /// that index 0 of the credit limit and billing rate pairs is treated as customer and index
        /// 1 as supplier.
        /// </summary>
        private const string DEF_CREDIT_LIMIT_0 = "defCreditLimit(0)";
        private const string DEF_CREDIT_LIMIT_1 = "defCreditLimit(1)";
        /// <summary>
        /// Six journal counters read as int and passed in this order into the company settings
        /// insert.
        /// </summary>
        private const string LAST_JOURNAL_NUM_0 = "lastJournalNum(0)";
        private const string LAST_JOURNAL_NUM_1 = "lastJournalNum(1)";
        private const string LAST_JOURNAL_NUM_2 = "lastJournalNum(2)";
        private const string LAST_JOURNAL_NUM_3 = "lastJournalNum(3)";
        private const string LAST_JOURNAL_NUM_4 = "lastJournalNum(4)";
        private const string LAST_JOURNAL_NUM_5 = "lastJournalNum(5)";
        private const string LAST_INV_NUM_0 = "lastInvNum(0)";
        private const string LAST_INV_NUM_1 = "lastInvNum(1)";
        private const string DEF_TAX_STATUS_0 = "defTaxStatus(0)";
        private const string DEF_TAX_STATUS_1 = "defTaxStatus(1)";
        /// <summary>
        /// Record ids into the terms table; Migrate resolves index 0 to the customer terms row and
        /// index 1 to the supplier terms row before building the preferences insert.
        /// </summary>
        private const string DEF_TERMS_PTR_0 = "defTermsPtr(0)";
        private const string DEF_TERMS_PTR_1 = "defTermsPtr(1)";
        /// <summary>
        /// Nullable category ids; index 0 is published as the base salary category and index 1 as
        /// the base hourly category, and both feed the payroll settings defaults.
        /// </summary>
        private const string BASE_WAGE_REC_0 = "baseWageRec(0)";
        private const string BASE_WAGE_REC_1 = "baseWageRec(1)";
        /// <summary>
        /// Date keys in this group are read as nullable DateTime and checked with
        /// ValidateDateTimeLimit; a failing date is replaced by UpgradeLogging.DateMin and a
        /// warning is logged, while null stays null.
        /// </summary>
        private const string PURGE_DATE = "purgeDate";
        private const string LOCK_DATE = "lockDate";
        private const string CONVERT_DATE = "convertDate";
        private const string PR_REV_DATE = "prRevDate";
        private const string LAST_BACKUP = "lastBackup";
        /// <summary>
        /// Fiscal month and year are read as short; a year below 1753, or year 1753 with a month
        /// below 12, aborts the whole step with an exception.
        /// </summary>
        private const string FISCAL_MONTH = "fiscalMonth";
        private const string FISCAL_YEAR = "fiscalYear";
        private const string NUM_PERIODS = "numPeriods";
        private const string PR_CURRENT_YEAR = "prCurrentYear";
        private const string PR_WORK_WEEK = "prWorkWeek";
        /// <summary>
        /// Round-net-pay and TAL export values are read as short; the export flag is stored as the
        /// Boolean "value is not zero".
        /// </summary>
        private const string PR_ROUND_NET_PAY = "prRoundNetPay";
        private const string NEED_TALEXPORT = "needTALExport";
        private const string BUSINESS_WEEK = "businessWeek";
        /// <summary>
        /// Short value shifted by one when written to preferences, with 7 wrapping round to 0.
        /// </summary>
        private const string TIMESHEET_WEEK_START = "timesheetWeekStart";
        private const string LAST_SLIP_NUM = "lastSlipNum";
        /// <summary>
        /// Nullable record id; it only overwrites UpgradeVersionLegacyToV1Helper.LocalCurrencyId
        /// when the source row holds a value.
        /// </summary>
        private const string LOCAL_CURRENCY_RECORD_ID = "LocalCurrencyRecordID";
        /// <summary>
        /// One-based index into the six price levels inserted per company, with 0 meaning no
        /// default; Migrate expects a value from 0 to 6 because other values index outside the list
        /// and throw.
        /// </summary>
        private const string DEF_PRICE_LEVEL = "defPriceLevel";
        private const string AGE_FIRST = "ageFirst";
        private const string AGE_SECOND = "ageSecond";
        private const string AGE_THIRD = "ageThird";
        /// <summary>
        /// Daily aging is stored as a short and converted to true only when it equals 1.
        /// </summary>
        private const string DAILY_AGING = "dailyAging";
        private const string IDENTIFY_AGE_BY = "identifyAgeBy";
        private const string LAST_VERIFY = "lastVerify";
        private const string LAST_RECEIPT_NUMBER = "lastReceiptNumber";
        private const string DEF_SALESPERSON = "defSalesperson";
        private const string DEF_CARD_ACCOUNT_0 = "defCardAccount(0)";
        private const string DEF_CARD_ACCOUNT_1 = "defCardAccount(1)";
        private const string DEF_TAX_STATUS_FREIGHT_0 = "defTaxStatusFreight(0)";
        private const string DEF_TAX_STATUS_FREIGHT_1 = "defTaxStatusFreight(1)";
        private const string DEF_BILLING_RATE_0 = "defBillingRate(0)";
        private const string DEF_BILLING_RATE_1 = "defBillingRate(1)";
        private const string DEF_COST_PER_HOUR = "defCostPerHour";
        private const string DEF_INV_LAYOUT_0 = "defInvLayout(0)";
        private const string DEF_INV_LAYOUT_1 = "defInvLayout(1)";
        private const string DUP_INV_POWARN_TYPE_0 = "dupInvPOWarnType(0)";
        private const string DUP_INV_POWARN_TYPE_1 = "dupInvPOWarnType(1)";
        private const string AO_ENTITY_ID = "aoEntityID";
        private const string AO_ACCOUNTANT_ID = "aoAccountantID";
        /// <summary>
        /// Nullable payment method ids that are kept only if they appear in
        /// UpgradeVersionLegacyToV1Helper.PaymentMethodIds.
        /// </summary>
        private const string DEF_PAYMENT_METHOD_0 = "defPaymentMethod(0)";
        private const string DEF_PAYMENT_METHOD_1 = "defPaymentMethod(1)";
        /// <summary>
        /// Only one of these two dates is read for a given row, chosen by whether the data file
        /// version reaches LAST_PREMIER_VERSION.
        /// </summary>
        private const string STS_DATE = "stsDate";
        private const string SBEC_DATE = "sbecDate";
        private const string LAST_PAYMENT_NUM = "lastPaymentNum";
        /// <summary>
        /// These two purge invoice columns are read twice in Migrate: one pair of values is
        /// published on the helper and a second pair, validated again, is written to company
        /// settings.
        /// </summary>
        private const string PURGE_INVOICE_DATE_0 = "purgeInvoiceDate(0)";
        private const string PURGE_INVOICE_DATE_1 = "purgeInvoiceDate(1)";
        private const string PAY_SUPER_ACCT = "paySuperAcct";
        private const string CONNECTION_ID = "connectionID";
        private const string E_PAY_ACCOUNT = "ePayAccount";
        /// <summary>
        /// Read as int but narrowed to short when passed to the company settings insert.
        /// </summary>
        private const string NUM_IBOX_CONNECTIONS = "numIBoxConnections";
        /// <summary>
        /// Record ids in this group point into the alpha file table; Migrate looks each one up with
        /// FindByRecordID only when the id is not null.
        /// </summary>
        private const string CO_ALPHA_INFO = "coAlphaInfo";
        private const string CARD_CODES = "cardCodes";
        private const string CO_PRINFO = "coPRInfo";
        private const string PURGE_INV_DETAIL_DATE_0 = "purgeInvDetailDate(0)";
        private const string PURGE_INV_DETAIL_DATE_1 = "purgeInvDetailDate(1)";
        private const string CO_DEFAULT_EMAILS = "coDefaultEmails";
        private const string DEF_SUPER_FUND = "defSuperFund";
        /// <summary>
        /// Payroll tax threshold and reduction keys are read only when the data file version
        /// reaches LAST_PREMIER_VERSION; otherwise Migrate uses zeros for all of them.
        /// </summary>
        private const string THRESHOLD_LOWER = "thresholdLower";
        private const string THRESHOLD_UPPER = "thresholdUpper";
        private const string REDUCE_BY = "reduceBy";
        private const string REDUCE_FOR_EVERY = "reduceForEvery";
        private const string PAYROLL_TAX_RATE = "payrollTaxRate";
        private const string PAYROLL_TAX_STATE = "payrollTaxState";
        /// <summary>
        /// Length of the buffer filled with random non-zero bytes for the single file data row
        /// created per company row.
        /// </summary>
        private const int FILE_NUMBER_DATA_LENGTH = 16;
        private const string DEFAULT_RECEIPT_EMAIL_BODY = "";
        /// <summary>
        /// Passed positionally into the company preferences insert as a fixed layout name.
        /// </summary>
        private const string DEFAULT_LAYOUT = "Items and Services";

        #endregion

        /// <summary>
        /// When true, the default account at index 14 is written with a null account regardless of
        /// the source value.
        /// </summary>
        private readonly bool _isLegacyBussinessBasic;
        /// <summary>
        /// Holds the terms table loaded at the start of Migrate so GetTermsTableRowById can search
        /// it; Dispose releases it together with the adapters.
        /// </summary>
        private readonly DisposableHandle<TermsAutoInsertDataSet.TermDataTable> _termsTableHandle = new DisposableHandle<TermsAutoInsertDataSet.TermDataTable>();
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the step on top of MigrateStep, which supplies DestDbCeConnection and
        /// PrmTableAccessor, then binds every adapter to that connection, records the compliance
        /// region and sets the step description shown in progress events.
        /// </summary>
        public CompanyTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails,
                                       int stepNumber, bool isLegacyBussinessBasic)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _companyDefAccountsTableAdapter = new CompanyDefaultAccountTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _companyTableAdpter = new CompanyInfoTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _companyPreferencesTableAdapter = new CompanyPreferencesTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _licenceTableAdapter = new LicenceTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _fileDataTableAdapter = new FileDataTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _companySettingsTableAdapter = new CompanySettingsTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _priceLevelDataAdapter = new PriceLevelTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _customListTableAdapter = new CustomListTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _customFieldTableAdapter = new CustomFieldTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _tagTableAdaptor = new TagTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _termTableAdapter = new TermTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _currencyTableAdapter = new CurrencyTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _payrollSettingTableAdapter = new PayrollSettingsTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _accountingPropertiesTableAdapter = new AccountingPropertiesTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _stateTaxTableAdapter = new StatePayrollTaxTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _elecReportSpecTableAdapter = new ElectronicReportingSpecificationTableAdapter
            {
                Connection = DestDbCeConnection
            };
            _electRepSpecTemplateTableAdapter =
                new ElectronicReportingSpecificationDataTemplateTableAdapter
                {
                    Connection = DestDbCeConnection
                };
            _reportPaymentSummaryTableAdapter =
                new ReportablePaymentSummaryFieldTableAdapter
                {
                    Connection = DestDbCeConnection
                };
            _paymentSummarySessionTableAdapter =
                new PaymentSummarySessionTableAdapter
                {
                    Connection = DestDbCeConnection
                };
            _paymSumCompContactDetTableAdapter =
                new PaymentSummaryCompanyContactDetailsTableAdapter
                {
                    Connection = DestDbCeConnection
                };
            _paymSumCompDetailsTableAdapter =
                new PaymentSummaryCompanyDetailsTableAdapter
                {
                    Connection = DestDbCeConnection
                };
            // The data file version's compliance region value is cast straight to the
            // ComplianceRegion enum; only ciAu and ciNZ receive an address mapping in Migrate, and
            // other values leave the extra address lines empty.
            _complianceRegion = (ComplianceRegion)PrmTableAccessor.DataFileVersion.ComplianceRegion;
            // Text reported through EventDetails while this step runs.
            EventDetails.StepDescription = "Misc File Company Table";
            _isLegacyBussinessBasic = isLegacyBussinessBasic;
        }
        #endregion

        #region Migrate
        /// <summary>
        /// Runs the whole company migration: it loads lookup tables once, prepares decimal range
        /// checks for nine company settings columns, then for each source row reads and validates
        /// all fields, publishes selected values on UpgradeVersionLegacyToV1Helper and issues the
        /// inserts in a fixed order. A fiscal year below the allowed range throws and ends the
        /// loop, while other bad decimals and dates are replaced and logged as warnings. Progress
        /// is raised once per completed row.
        /// </summary>
        protected override void Migrate()
        {
            // Packs the version into one number as major * 100 + minor before comparing with
            // LAST_PREMIER_VERSION; for example major 3 and minor 4 give 304. The comparison gates
            // the payroll tax fields and the choice between the two STS/SBEC date columns.
            bool IsPremierAndHigherVersion = PrmTableAccessor.DataFileVersion.MajorVersion * 100
                +
                PrmTableAccessor.DataFileVersion.MinorVersion >=
                                             LAST_PREMIER_VERSION;


            // The terms table must be attached before the row loop because GetTermsTableRowById
            // reads _termsTableHandle.Target for the customer and supplier terms of each company.
            _termsTableHandle.Attach(_termTableAdapter.GetData());
            // Progress starts at zero and is raised by one after each company row is fully
            // written.
            EventDetails.CurrentStepItemNumber = 0;
            // Alpha file table supplied by the base step; every alpha lookup in the loop searches
            // this in-memory table by record id.
            AlphaFileDataTable alphaFileDatas = AlphaDataTable;
            // The custom field, custom list and tag tables are each loaded once and shared by all
            // company rows, so rows added for one company stay in the same DataTable objects; the
            // using blocks dispose them when the loop ends or throws.
            using (CustomFieldDataTable customeFieldDatas = _customFieldTableAdapter.GetData())
            {
                using (CustomListDataTable custmeListDatas = _customListTableAdapter.GetData())
                {
                    using (TagDataTable tagDatas = _tagTableAdaptor.GetData())
                    {

                        // The precision and scale cache is cleared first, so entries left from
                        // earlier steps are gone before this step's columns are read.
                        UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
                        // Destination CompanySettings column names whose decimal precision and
                        // scale are read from the database; the range checks in the loop look
                        // these columns up by name, so each name checked there must appear in this
                        // list.
                        string[] columnNames = {
                                                 "DefaultCreditLimitCustomer"
                                               , "DefaultCreditLimitSupplier"
                                               , "DefaultCustomerBillingRate"
                                               , "DefaultSupplierBillingRate"
                                               , "DefaultSupplierCostPerHour"
                                               , "MinWageForPayrollTax"
                                               , "MaxWageForPayrollTax"
                                               , "PayrollTaxReductionAmount"
                                               , "PayrollTaxReductionForEvery"
                                               };
                        // Maps a bare column name to the cache key passed to ValidateDecimalRange;
                        // for example "DefaultCreditLimitCustomer" maps to
                        // "CompanySettings-DefaultCreditLimitCustomer". Dictionary.Add would throw
                        // on a repeated name, so the array above must stay free of duplicates.
                        var columnMapEntryKeys = new Dictionary<string, string>();

                        foreach (var columnName in columnNames)
                        {
                            // Reads the precision and scale of the column through the destination
                            // connection; this runs before the row loop because
                            // ValidateDecimalRange is later given the matching table-column key.
                            UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection,
                                "CompanySettings",
                                columnName);
                            string columnMapKeyEntry = string.Format("{0}-{1}", "CompanySettings", columnName);
                            columnMapEntryKeys.Add(columnName, columnMapKeyEntry);
                        }

                        // Each source row is one company record; everything below runs per row, so
                        // a file with several rows produces several sets of inserts and overwrites
                        // the helper values each time.
                        foreach (PrmDataRow prmRow in PrmTableAccessor.DataRows)
                        {
                            // Record id of the source row, used only to label warning messages for
                            // this company.
                            int coId = (int)prmRow[REC_ID];

                            // The six flag columns are copied into plain Boolean lists so later
                            // code can index positions 0 to 31 directly when building the
                            // preferences and settings inserts.
                            List<Boolean> coSetup = new List<Boolean>();
                            List<Boolean> coPreferences = new List<Boolean>();
                            List<Boolean> moreCoPreferences = new List<Boolean>();
                            List<Boolean> coPrefence3 = new List<Boolean>();
                            List<Boolean> coPrefence4 = new List<Boolean>();
                            List<Boolean> coPrefence5 = new List<Boolean>();

                            // Each pass copies bit i of all six columns; the source BitArray
                            // values must hold at least 32 bits or the indexer throws.
                            for (int i = 0; i < BITS_IN_4_BYTES; i++)
                            {
                                coSetup.Add(((BitArray)prmRow[CO_SETUP])[i]);
                                coPreferences.Add(((BitArray)prmRow[CO_PREFERENCES])[i]);
                                moreCoPreferences.Add(((BitArray)prmRow[MORE_CO_PREFERENCES])[i]);
                                coPrefence3.Add(((BitArray)prmRow[CO_PREFERENCES3])[i]);
                                coPrefence4.Add(((BitArray)prmRow[CO_PREFERENCES4])[i]);
                                coPrefence5.Add(((BitArray)prmRow[CO_PREFERENCES5])[i]);
                            }

                            // Nullable id of the company's main alpha record; when null, no
                            // company info row is inserted and the price levels and settings
                            // fields that come from this record are written as empty strings.
                            var coAlphaInfoId = (int?)prmRow[CO_ALPHA_INFO];




                            #region checking for range
                            // Credit limits that fall outside the destination column's decimal
                            // range are replaced by 0 and a warning naming the company id is
                            // logged, so the insert cannot fail on an overflowing decimal.
                            var cgDefCreditLimitZero = (decimal)prmRow[DEF_CREDIT_LIMIT_0];
                            //check for range
                            if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["DefaultCreditLimitCustomer"], cgDefCreditLimitZero))
                            {
                                cgDefCreditLimitZero = default(decimal);
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Default Credit Limit Customer is out of range. Set to 0.");
                            }
                            var cgDefCreditLimitOne = (decimal)prmRow[DEF_CREDIT_LIMIT_1];
                            //check for range
                            if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["DefaultCreditLimitSupplier"], cgDefCreditLimitOne))
                            {
                                cgDefCreditLimitOne = default(decimal);
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Default Credit Limit Supplier is out of range. Set to 0.");
                            }
                            #endregion


                            #region all cg info will go to the table company settings
                            // These counters and ids are cast straight to int, so the source
                            // columns must hold non-null values of that type or the cast throws.
                            var cgLastJournalNumZero = (int)prmRow[LAST_JOURNAL_NUM_0];
                            var cgLastJournalNumOne = (int)prmRow[LAST_JOURNAL_NUM_1];
                            var cgLastJournalNumTwo = (int)prmRow[LAST_JOURNAL_NUM_2];
                            var cgLastJournalNumThree = (int)prmRow[LAST_JOURNAL_NUM_3];
                            var cgLastJournalNumFour = (int)prmRow[LAST_JOURNAL_NUM_4];
                            var cgLastJournalNumFive = (int)prmRow[LAST_JOURNAL_NUM_5];
                            var cgLastInvNumZero = (int)prmRow[LAST_INV_NUM_0];
                            var cgLastInvNumOne = (int)prmRow[LAST_INV_NUM_1];
                            var cgDefTaxStatusZero = (int)prmRow[DEF_TAX_STATUS_0];
                            var cgDefTaxStatusOne = (int)prmRow[DEF_TAX_STATUS_1];
                            var cgDefTermsPtrZero = (int)prmRow[DEF_TERMS_PTR_0];
                            var cgDefTermsPtrOne = (int)prmRow[DEF_TERMS_PTR_1];
                            var cgCardCodes = (int?)prmRow[CARD_CODES];
                            // Nullable base wage category ids; null ones later fall back to 1 when
                            // the payroll settings row is built.
                            var cgBaseWageRecZero = (int?)prmRow[BASE_WAGE_REC_0]; //PAYROLL SETTINGS
                            var cgBaseWageRecOne = (int?)prmRow[BASE_WAGE_REC_1];//PAYROLL SETTINGS


                            // Both category ids are published on the helper before payroll
                            // settings are written, exactly as read, including null.
                            UpgradeVersionLegacyToV1Helper.BaseSalaryCategoryId = cgBaseWageRecZero;


                            UpgradeVersionLegacyToV1Helper.BaseHourlyCategoryId = cgBaseWageRecOne;


                            // Out-of-range purge dates become UpgradeLogging.DateMin with a
                            // warning before being published on the helper; a null date is passed
                            // on as null.
                            var cgPurgeDate = (DateTime?)prmRow[PURGE_DATE]; //AUTO PURGE
                            if (cgPurgeDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeDate.Value))
                            {
                                cgPurgeDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Purge Date is out of range. Set to 1Jan1753.");
                            }
                            UpgradeVersionLegacyToV1Helper.PremierPurgeDate = cgPurgeDate;

                            // Index 0 of the purge invoice pair is published as the whole-invoice
                            // purge date and index 1 as the whole-bill purge date.
                            var cgPurgeInvoiceDateZero = (DateTime?)prmRow[PURGE_INVOICE_DATE_0]; //AUTO PURGE - INVOICE
                            if (cgPurgeInvoiceDateZero.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeInvoiceDateZero.Value))
                            {
                                cgPurgeInvoiceDateZero = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Purge Invoice Date is out of range. Set to 1Jan1753.");
                            }
                            UpgradeVersionLegacyToV1Helper.PurgeEntireInvoiceDate = cgPurgeInvoiceDateZero;

                            var cgPurgeInvoiceDateOne = (DateTime?)prmRow[PURGE_INVOICE_DATE_1]; //AUTO PURGE - BILLS
                            if (cgPurgeInvoiceDateOne.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeInvoiceDateOne.Value))
                            {
                                cgPurgeInvoiceDateOne = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Purge Bill Date is out of range. Set to 1Jan1753.");
                            }
                            UpgradeVersionLegacyToV1Helper.PurgeEntireBillDate = cgPurgeInvoiceDateOne;


                            // Lock date is validated like the other dates and later written into
                            // the company preferences row.
                            var cgLockDate = (DateTime?)prmRow[LOCK_DATE];
                            if (cgLockDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgLockDate.Value))
                            {
                                cgLockDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Lock Date is out of range. Set to 1Jan1753.");
                            }

                            // The convert date is validated here and later published on the helper
                            // and written to accounting properties, where its Value is read
                            // directly, so the source row must carry a convert date or that step
                            // throws InvalidOperationException.
                            var cgConvertDate = (DateTime?)prmRow[CONVERT_DATE];
                            if (cgConvertDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgConvertDate.Value))
                            {
                                cgConvertDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Convert Date is out of range. Set to 1Jan1753.");
                            }

                            // Payroll revision date is published on the helper after the same
                            // range check as the other dates.
                            var cgPrRevDate = (DateTime?)prmRow[PR_REV_DATE];//PAYROLL SETTINGS - tax table
                            if (cgPrRevDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPrRevDate.Value))
                            {
                                cgPrRevDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Payroll Revision Date is out of range. Set to 1Jan1753.");
                            }
                            UpgradeVersionLegacyToV1Helper.PayrollTaxRevDate = cgPrRevDate;

                            var cgLastBackupDate = (DateTime?)prmRow[LAST_BACKUP];
                            if (cgLastBackupDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgLastBackupDate.Value))
                            {
                                cgLastBackupDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Last Backup Date is out of range. Set to 1Jan1753.");
                            }

                            // Fiscal month and year are read as short and kept for the helper
                            // values and the accounting properties row.
                            var cgFiscalMonth = (short)prmRow[FISCAL_MONTH];
                            var cgFiscalYear = (short)prmRow[FISCAL_YEAR];

                            // Rejects a fiscal period that ends before December 1753: year 1752
                            // fails, year 1753 with month 11 fails, and year 1753 with month 12
                            // passes. Only the lower bound is checked here.
                            if (cgFiscalYear < 1753 || (cgFiscalYear == 1753 && cgFiscalMonth < 12))
                            {

                                // Unlike the range problems above, which are logged and replaced,
                                // this condition stops the whole step with an upgrader exception
                                // carrying HUP_FiscalYearOutOfRange.
                                throw new HuxleyUpgraderException(ExceptionCodes.HUP_FiscalYearOutOfRange,
                                    "Financial Year is out of date range.  Should be between 1753 and 9999");

                            }

                            // A period count above 12 marks the data file as having 13 periods
                            // when published on the helper.
                            var cgNumPeriods = (short)prmRow[NUM_PERIODS];
                            var cgPrCurrentYear = (short)prmRow[PR_CURRENT_YEAR]; //PAYROLL SETTINGS
                            // The stored work week is divided by 100 to give hours, for example
                            // 3800 becomes 38.0; the result is cast to decimal when the payroll
                            // settings row is written.
                            var cgPrWorkWeek = Convert.ToDouble(prmRow[PR_WORK_WEEK]) / 100; //PAYROLL SETTINGS
                            var cgPrRoundNetPay = (short)prmRow[PR_ROUND_NET_PAY];
                            // Stored as short and written to settings as the Boolean "not zero".
                            var cgtalExport = (short)prmRow[NEED_TALEXPORT];

                            // Copies the first 8 bits of the business week column into a fresh
                            // BitArray so it can be packed into a single byte.
                            var cgBusinessWeek = new BitArray(8, false);
                            for (int i = 0; i < 8; i++)
                            {
                                cgBusinessWeek[i] = ((BitArray)prmRow[BUSINESS_WEEK])[i];
                            }
                            // BitArray.CopyTo packs bit i into bit i of the byte, least
                            // significant first; for example bits 1 and 7 set give 130. The
                            // one-byte buffer is written to company settings unchanged.
                            var buffer = new byte[1];
                            cgBusinessWeek.CopyTo(buffer, 0);

                            // Positions 1 to 7 of the packed bits are mapped to Sunday through
                            // Saturday, and position 0 is not read as a day. A day is marked true
                            // when the single-position value read from that slot is 0.
                            var cgBusinessWeekSunday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 1, 1) == 0;
                            var cgBusinessWeekMonday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 2, 1) == 0;
                            var cgBusinessWeekTuesday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 3, 1) == 0;
                            var cgBusinessWeekWednesday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 4, 1) == 0;
                            var cgBusinessWeekThursday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 5, 1) == 0;
                            var cgBusinessWeekFriday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 6, 1) == 0;
                            var cgBusinessWeekSaturday = PrmDataUtility.IntFromBitArray(cgBusinessWeek, 7, 1) == 0;

                            // The company name bytes are converted to a string and later written
                            // as the last field of the company info row.
                            var cgCoName42 = PrmDataUtility.ByteArrayToString((byte[])prmRow[COMP_NAME42]);
                            var cgLastSlipNum = (int)prmRow[LAST_SLIP_NUM];

                            // Nullable alpha record ids holding custom field and custom list
                            // names; when null, no custom field or custom list rows are created
                            // for this company.
                            var cgCustomFieldNames = (int?)prmRow["coCustomFieldNames"];
                            var cgCustomListNames = (int?)prmRow["coCustomListNames"];


                            // The helper's local currency id is only replaced when the source row
                            // has a value, so a null here keeps whatever the helper already holds.
                            int? lastLocalCurrancyId = (int?)prmRow[LOCAL_CURRENCY_RECORD_ID];

                            if (lastLocalCurrancyId.HasValue)
                            {
                                UpgradeVersionLegacyToV1Helper.LocalCurrencyId = lastLocalCurrancyId;
                            }

                            // Default price level and aging values are read as short; the price
                            // level is resolved against the six price level rows inserted later in
                            // the loop.
                            var cgDefPriceLevel = (short)prmRow[DEF_PRICE_LEVEL];
                            var cgAgeFirst = (short)prmRow[AGE_FIRST];
                            var cgAgeSecond = (short)prmRow[AGE_SECOND];
                            var cgAgeThird = (short)prmRow[AGE_THIRD];
                            var cgDailyAging = (short)prmRow[DAILY_AGING];
                            var cgIdentifyAgeBy = (short)prmRow[IDENTIFY_AGE_BY];
                            // Last verify date follows the same validate-or-DateMin rule as the
                            // other dates and is written to company settings.
                            var cgLastVerifyDate = (DateTime?)prmRow[LAST_VERIFY];
                            if (cgLastVerifyDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgLastVerifyDate.Value))
                            {
                                cgLastVerifyDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Last Verify Date is out of range. Set to 1Jan1753.");
                            }
                            // Nullable id of the payroll alpha record, later used for the two
                            // labels written into each state payroll tax row.
                            var cgcoPRInfo = (int?)prmRow[CO_PRINFO];
                            var cgLastReceiptNumber = (int)prmRow[LAST_RECEIPT_NUMBER];
                            var cgDefSalesperson = (int?)prmRow[DEF_SALESPERSON];
                            var cgDefCardAccountZero = (int?)prmRow[DEF_CARD_ACCOUNT_0];
                            var cgDefCardAccountOne = (int?)prmRow[DEF_CARD_ACCOUNT_1];
                            // Freight tax statuses are cast to int, so these columns must be
                            // non-null in the source row.
                            var cgDefTaxStatusFreightZero = (int)prmRow[DEF_TAX_STATUS_FREIGHT_0];
                            var cgDefTaxStatusFreightOne = (int)prmRow[DEF_TAX_STATUS_FREIGHT_1];
                            // Billing rates and cost per hour are range-checked against their
                            // CompanySettings columns; an overflowing value is set to 0 and logged
                            // instead of failing the insert.
                            var cgDefBillingRateZero = (decimal)prmRow[DEF_BILLING_RATE_0];
                            //check for range
                            if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["DefaultCustomerBillingRate"], cgDefBillingRateZero))
                            {
                                cgDefBillingRateZero = default(decimal);
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Default Billing Rate Customer is out of range. Set to 0.");
                            }
                            var cgDefBillingRateOne = (decimal)prmRow[DEF_BILLING_RATE_1];
                            //check for range
                            if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["DefaultSupplierBillingRate"], cgDefBillingRateOne))
                            {
                                cgDefBillingRateOne = default(decimal);
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Default Billing Rate Supplier is out of range. Set to 0.");
                            }
                            var cgDefCostPerHour = (decimal)prmRow[DEF_COST_PER_HOUR];
                            //check for range
                            if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["DefaultSupplierCostPerHour"], cgDefCostPerHour))
                            {
                                cgDefCostPerHour = default(decimal);
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Default Cost Per Hour is out of range. Set to 0.");
                            }





                            // Invoice layouts and duplicate warning types are read as short and
                            // passed positionally into the settings and preferences inserts.
                            var cgDefInvLayoutZero = (short)prmRow[DEF_INV_LAYOUT_0];
                            var cgDefInvLayoutOne = (short)prmRow[DEF_INV_LAYOUT_1];
                            var cgDupInvPOWarnTypeZero = (short)prmRow[DUP_INV_POWARN_TYPE_0];
                            var cgDupInvPOWarnTypeOne = (short)prmRow[DUP_INV_POWARN_TYPE_1];
                            var cgAoEntityId = (int)prmRow[AO_ENTITY_ID];
                            var cgAoAccountantId = (int?)prmRow[AO_ACCOUNTANT_ID];
                            // Payment method ids survive only if the helper knows them: an empty
                            // helper list clears both, otherwise each value is kept only when
                            // contained. With known ids 3 and 5, a source 5 stays 5 and a source 8
                            // becomes null.
                            var cgDefPaymentMethodZero = (int?)prmRow[DEF_PAYMENT_METHOD_0];
                            var cgDefPaymentMethodOne = (int?)prmRow[DEF_PAYMENT_METHOD_1];
                            //Set payment method id to null if it doesn't exist in the new system

                            if (UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Count <= 0)
                            {
                                cgDefPaymentMethodZero = null;
                                cgDefPaymentMethodOne = null;
                            }
                            else
                            {
                                // A null id stays null here; only non-null ids are tested against
                                // the known list.
                                if (cgDefPaymentMethodZero.HasValue)
                                {
                                    cgDefPaymentMethodZero = UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Contains(cgDefPaymentMethodZero.Value) ? cgDefPaymentMethodZero : null;
                                }
                                if (cgDefPaymentMethodOne.HasValue)
                                {
                                    cgDefPaymentMethodOne = UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Contains(cgDefPaymentMethodOne.Value) ? cgDefPaymentMethodOne : null;
                                }
                            }

                            // Last payment number is cast to int and written to company settings.
                            var cgLastPaymentNum = (int)prmRow[LAST_PAYMENT_NUM];


                            // The purge invoice columns are read and validated a second time, and
                            // these copies are the ones written to company settings, separate from
                            // the values published on the helper above.
                            var cgPurgeInvoiceDateZeroTwo = (DateTime?)prmRow[PURGE_INVOICE_DATE_0];
                            if (cgPurgeInvoiceDateZeroTwo.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeInvoiceDateZeroTwo.Value))
                            {
                                cgPurgeInvoiceDateZeroTwo = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Purge Invoice Date 1 is out of range. Set to 1Jan1753.");
                            }
                            var cgPurgeInvoiceDateOneTwo = (DateTime?)prmRow[PURGE_INVOICE_DATE_1];
                            if (cgPurgeInvoiceDateOneTwo.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeInvoiceDateOneTwo.Value))
                            {
                                cgPurgeInvoiceDateOneTwo = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " Purge Invoice Date 2 is out of range. Set to 1Jan1753.");
                            }
                            // Invoice detail purge dates follow the same rule: an out-of-range
                            // date becomes DateMin with a warning and null stays null.
                            var cgPurgeInvDetailDateZero =
                                (DateTime?)prmRow[PURGE_INV_DETAIL_DATE_0];
                            if (cgPurgeInvDetailDateZero.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeInvDetailDateZero.Value))
                            {
                                cgPurgeInvDetailDateZero = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " purgeInvDetailDate1 Date is out of range. Set to 1Jan1753.");
                            }
                            var cgPurgeInvDetailDateOne =
                                (DateTime?)prmRow[PURGE_INV_DETAIL_DATE_1];
                            if (cgPurgeInvDetailDateOne.HasValue && !UpgradeLogging.ValidateDateTimeLimit(cgPurgeInvDetailDateOne.Value))
                            {
                                cgPurgeInvDetailDateOne = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " purgeInvDetailDate2 Date is out of range. Set to 1Jan1753.");
                            }
                            // Nullable payroll accounts and connection ids pass straight through
                            // to company settings without checks.
                            var cgPaySuperAcct = (int?)prmRow[PAY_SUPER_ACCT];//PAYROLL SETTINGS
                            var cgConnectionId = (int)prmRow[CONNECTION_ID];
                            var cgePayAccount = (int?)prmRow[E_PAY_ACCOUNT];
                            // Read as short and written as the licence's maximum user count.
                            var cgMaxUsers = (short)prmRow[MAX_USERS];

                            // Serial number text and 14-byte registration data are combined into a
                            // data file id only when the serial is non-empty and the registration
                            // array has exactly 14 bytes; otherwise the id stays 0.
                            var cgSerialNumber = PrmDataUtility.ByteArrayToString((byte[])prmRow[SERIAL_NUMBER14]);
                            var cgRegInfo14 = (byte[])prmRow[REG_INFO14];
                            byte cgDataFileId = 0;
                            if (!string.IsNullOrEmpty(cgSerialNumber) && cgRegInfo14.Length == 14)
                            {
                                cgDataFileId = RegInfo.GetDataFileId(cgRegInfo14, cgSerialNumber);
                            }

                            var cgCoDefaultEmail = (int?)prmRow[CO_DEFAULT_EMAILS];
                            var cgDefSuperFund = (int?)prmRow[DEF_SUPER_FUND]; //PAYROLL SETTINGS
                            // The licence expiry is today's date for services, or 30 days after it
                            // when no data file id was obtained (id 0). For example an empty
                            // serial number gives id 0 and an expiry 30 days out.
                            var expiryDate = DateUtility.TodayForServices();
                            if (cgDataFileId == 0)
                            {
                                expiryDate = DateUtility.TodayForServices().AddDays(30);
                            }
                            // Read as int here and narrowed to short in the settings insert.
                            var iBoxConnections = (int)prmRow[NUM_IBOX_CONNECTIONS];
                            #region payroll tax table settings
                            // Payroll tax values default to zero and state 0, so data files below
                            // the premier version threshold get zero thresholds and a payslip name
                            // option of 1.
                            decimal thresholdLower = 0;
                            decimal thresholdUpper = 0;
                            decimal reduceBy = 0;
                            decimal reducedForEvery = 0;
                            Double payrollTaxRate = 0;
                            short payrollTaxState = 0;
                            // Only data files at or above LAST_PREMIER_VERSION contain these
                            // columns; each decimal is range-checked against its cached column
                            // scale and set to 0 with a warning when it does not fit.
                            if (IsPremierAndHigherVersion)
                            {
                                thresholdLower = (decimal)prmRow[THRESHOLD_LOWER];   //PAYROLL SETTINGS - Tax Table
                                //check for range
                                if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["MinWageForPayrollTax"], thresholdLower))
                                {
                                    thresholdLower = default(decimal);
                                    UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                                  " Minimum Wage For Payroll Tax is out of range. Set to 0.");
                                }
                                thresholdUpper = (decimal)prmRow[THRESHOLD_UPPER];//PAYROLL SETTINGS - Tax Table
                                //check for range
                                if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["MaxWageForPayrollTax"], thresholdUpper))
                                {
                                    thresholdUpper = default(decimal);
                                    UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                                  " Maximum Wage For Payroll Tax is out of range. Set to 0.");
                                }
                                reduceBy = (decimal)prmRow[REDUCE_BY];//PAYROLL SETTINGS - Tax Table
                                //check for range
                                if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["PayrollTaxReductionAmount"], reduceBy))
                                {
                                    reduceBy = default(decimal);
                                    UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                                  " Payroll Tax Reduction Amount is out of range. Set to 0.");
                                }
                                reducedForEvery = (decimal)prmRow[REDUCE_FOR_EVERY];//PAYROLL SETTINGS - Tax Table
                                //check for range
                                if (!UpgradeLogging.ValidateDecimalRange(columnMapEntryKeys["PayrollTaxReductionForEvery"], reducedForEvery))
                                {
                                    reducedForEvery = default(decimal);
                                    UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                                  " PayrollTaxReductionForEvery is out of range. Set to 0.");
                                }
                                // The rate is unboxed as decimal, held as double, and converted
                                // back to decimal when the state tax rows are written.
                                payrollTaxRate = (double)(decimal)prmRow[PAYROLL_TAX_RATE];

                                payrollTaxState = (short)prmRow[PAYROLL_TAX_STATE];
                            }
                            #endregion

                            // Older data files supply stsDate and newer ones sbecDate, and both
                            // are validated the same way before being written to preferences.
                            DateTime? stsDate;
                            if (!IsPremierAndHigherVersion)
                            {
                                stsDate = (DateTime?)prmRow[STS_DATE];
                            }
                            else
                            {
                                stsDate = (DateTime?)prmRow[SBEC_DATE];
                            }

                            if (stsDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(stsDate.Value))
                            {
                                stsDate = UpgradeLogging.DateMin;
                                UpgradeLogging.WarningList.Add("CompanyID: " + coId +
                                                                              " stsDate Date is out of range. Set to 1Jan1753.");
                            }
                            #endregion
                            #region Getting rows from Alpha Table

                            // FindByRecordID returns null when no alpha row has the id, and the
                            // lookup is skipped entirely for a null id, so alphaRow can be null in
                            // either case.
                            AlphaFileRow alphaRow = null;
                            if (coAlphaInfoId.HasValue)
                            {
                                alphaRow = alphaFileDatas.FindByRecordID(coAlphaInfoId.Value);
                            }

                            // The payroll alpha row supplies the two labels for the state payroll
                            // tax rows, and empty strings are used when it is null.
                            AlphaFileRow alphaRow1 = null;
                            if (cgcoPRInfo.HasValue)
                            {
                                alphaRow1 = alphaFileDatas.FindByRecordID(cgcoPRInfo.Value);
                            }

                            // The default email alpha row supplies the sixteen email subject and
                            // body strings in preferences, and empty strings are used when it is
                            // null.
                            AlphaFileRow alphaRow2 = null;
                            if (cgCoDefaultEmail.HasValue)
                            {
                                alphaRow2 = alphaFileDatas.FindByRecordID(cgCoDefaultEmail.Value);
                            }

                            #endregion

                            #region alphaFields info

                            // Currency code, currency name and symbol default to empty and are
                            // filled only for the Australian and New Zealand compliance regions.
                            var cardCodesAlphaInfoOne = string.Empty;

                            var cardCodesAlphaInfoTwo = string.Empty;
                            var cgExportLayOutCode = string.Empty;

                            #endregion



                            {
                                // Fixed defaults written into company settings for card code
                                // formatting fields.
                                var paymentAgeCustZero = 0;
                                var priceLevelCustZero = 1;
                                var letterCode = ".";
                                bool leadingZeroesFlag = false;
                                var categoryCustZero = 2;
                                var separator = ",";
                                var itemCategoryCustZero = 3;

                                #region Local currency
                                // The switch reads the region from
                                // UpgradeVersionLegacyToV1Helper.DataComplianceRegion rather than
                                // _complianceRegion; any region other than the two listed leaves
                                // all three strings empty.
                                switch (UpgradeVersionLegacyToV1Helper.DataComplianceRegion)
                                {
                                    case (short)ComplianceRegion.ciAu:
                                        cardCodesAlphaInfoOne = "AUD";
                                        cgExportLayOutCode = "Australian Dollar";
                                        cardCodesAlphaInfoTwo = "$";
                                        break;
                                    case (short)ComplianceRegion.ciNZ:
                                        cardCodesAlphaInfoOne = "NZD";
                                        cgExportLayOutCode = "New Zealand Dollar";
                                        cardCodesAlphaInfoTwo = "$";
                                        break;
                                }
                                #endregion


                                // Bit 31 of the fourth preference column becomes the integer 1 or
                                // 0 passed to preferences.
                                int almWindowsOnTop = coPrefence4[31] ? 1 : 0;

                                // Shifts the stored week start by one and wraps 7 to 0; for
                                // example 6 becomes 0 and 2 becomes 3.
                                var weekDayInt = (int)(short)prmRow[TIMESHEET_WEEK_START] + 1;
                                if (7 == weekDayInt)
                                {
                                    weekDayInt = 0;
                                }
                                // These helper values are overwritten for each company row, so
                                // after the loop they hold the values of the last row processed.
                                UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear = cgFiscalYear;
                                UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth = cgFiscalMonth;
                                UpgradeVersionLegacyToV1Helper.PremierConversionDate = cgConvertDate;
                                // More than 12 periods flags a 13-period file: 13 gives true and
                                // 12 gives false.
                                UpgradeVersionLegacyToV1Helper.PremierDatafileIs13Period = 12 < cgNumPeriods;
                                // The first fiscal month is the month after the stored fiscal
                                // month, wrapping 12 to 1; for example 6 gives 7.
                                UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth = 12 == cgFiscalMonth ? 1 : cgFiscalMonth + 1;
                                UpgradeVersionLegacyToV1Helper.PremierCurrentPayrolYear = cgPrCurrentYear;
                                // A separate payroll conversion date is set only when the convert
                                // date lies in an earlier calendar year than the fiscal year and
                                // before the first day of the current financial year; otherwise it
                                // stays null.
                                DateTime? convDateForPr = null;
                                if (cgConvertDate.HasValue)
                                {
                                    if (cgConvertDate.Value.Year < cgFiscalYear)
                                    {
                                        // With fiscal month 6 and year Y the first day is the 1st
                                        // of month 7 in year Y-1, while month 12 gives the 1st of
                                        // January of year Y. A convert date in month 3 of Y-2 is
                                        // earlier, so that first day is used; a convert date in
                                        // month 9 of Y-1 is not earlier, so the value stays null.
                                        DateTime firstDayofStartingFinyear = (12 == cgFiscalMonth) ? new DateTime(cgFiscalYear, 1, 1) : new DateTime(cgFiscalYear - 1, cgFiscalMonth + 1, 1);
                                        if (firstDayofStartingFinyear > cgConvertDate.Value)
                                        {
                                            convDateForPr = firstDayofStartingFinyear;
                                        }
                                    }
                                }
                                // Writes the accounting properties row for the company;
                                // cgConvertDate.Value means the convert date must be non-null
                                // here.
                                _accountingPropertiesTableAdapter.Insert(
                                    cgConvertDate.Value,
                                    cgFiscalMonth,
                                    cgFiscalYear,
                                    13,
                                    convDateForPr
                                    );
                                // Address lines depend on the compliance region: Australia takes
                                // alpha columns 03, 04 and 14, New Zealand puts 03 and 04 into the
                                // fourth and fifth lines and leaves the third empty, and other
                                // regions leave all three empty.
                                string cgAddress5 = string.Empty;
                                if (coAlphaInfoId.HasValue)
                                {
                                    String cgAddress3 = string.Empty;
                                    String cgAddress4 = string.Empty;
                                    switch (_complianceRegion)
                                    {
                                        case ComplianceRegion.ciAu:
                                            cgAddress3 = alphaRow.AlphaInfo03;
                                            cgAddress4 = alphaRow.AlphaInfo04;
                                            cgAddress5 = alphaRow.AlphaInfo14;
                                            break;
                                        case ComplianceRegion.ciNZ:
                                            cgAddress4 = alphaRow.AlphaInfo03;
                                            cgAddress5 = alphaRow.AlphaInfo04;
                                            break;
                                    }
                                    // The company info row is written only when the company alpha
                                    // record id is present, using columns 01, 02, 15, 18, 19 and
                                    // 20 plus the decoded company name.
                                    _companyTableAdpter.Insert(alphaRow.AlphaInfo01,
                                        alphaRow.AlphaInfo02, cgAddress3,
                                        cgAddress4, cgAddress5, alphaRow.AlphaInfo15,
                                        alphaRow.AlphaInfo18, alphaRow.AlphaInfo19,
                                        alphaRow.AlphaInfo20, cgCoName42);
                                }

                                // Writes 32 default account rows with indexes 1 to 32 from source
                                // keys "defAccount(0)" to "defAccount(31)", each paired with the
                                // matching bit of the needDefAcct column.
                                BitArray defAccounts = (BitArray)prmRow[NEED_DEFAULT_ACCOUNT];
                                for (int i = 0; i < 32; i++)
                                {
                                    string key = "defAccount(" + i + ")";
                                    var customerAccount = (int?)prmRow[key];
                                    // Accounts found in the helper's currency exchange account
                                    // list are cleared to null before being written.
                                    if (customerAccount.HasValue && UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Count > 0 && UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains(customerAccount.Value))
                                    {
                                        customerAccount = null;
                                    }
                                    // Destination indexes are one-based; for example source key
                                    // "defAccount(13)" becomes index 14, which is the index
                                    // cleared for legacy business basic files.
                                    int actIndex = i + 1;
                                    if (_isLegacyBussinessBasic && actIndex == 14)
                                    {
                                        customerAccount = null;
                                    }
                                    _companyDefAccountsTableAdapter.Insert(actIndex, customerAccount, defAccounts[i]);
                                    // Each index and its account, after clearing, is recorded on
                                    // the helper map so other code can resolve default accounts by
                                    // index.
                                    UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.Add(actIndex, customerAccount);
                                }
                                // Seven extra default account slots are created with no account
                                // and a false flag.
                                _companyDefAccountsTableAdapter.Insert(33, null, false);
                                _companyDefAccountsTableAdapter.Insert(37, null, false);
                                _companyDefAccountsTableAdapter.Insert(38, null, false);
                                _companyDefAccountsTableAdapter.Insert(39, null, false);
                                _companyDefAccountsTableAdapter.Insert(40, null, false);
                                _companyDefAccountsTableAdapter.Insert(41, null, false);
                                _companyDefAccountsTableAdapter.Insert(42, null, false);


                                // Six price level rows are inserted with levels 1 to 6, named from
                                // alpha columns 08 to 13 or empty when there is no company alpha
                                // row. The list keeps each Insert call's return value in level
                                // order.
                                var dfPriceLEvelSetupList = new List<int>
                                {
                                    _priceLevelDataAdapter.Insert(1, alphaRow != null ? alphaRow.AlphaInfo08 : string.Empty, true),
                                    _priceLevelDataAdapter.Insert(2, alphaRow != null ? alphaRow.AlphaInfo09 : string.Empty, true),
                                    _priceLevelDataAdapter.Insert(3, alphaRow != null ? alphaRow.AlphaInfo10 : string.Empty, true),
                                    _priceLevelDataAdapter.Insert(4, alphaRow != null ? alphaRow.AlphaInfo11 : string.Empty, true),
                                    _priceLevelDataAdapter.Insert(5, alphaRow != null ? alphaRow.AlphaInfo12 : string.Empty, true),
                                    _priceLevelDataAdapter.Insert(6, alphaRow != null ? alphaRow.AlphaInfo13 : string.Empty, true)
                                };

                                // A default of 0 leaves the field null; otherwise the one-based
                                // level picks the matching list entry, for example level 2 uses
                                // the value returned for the level 2 insert.
                                int? defaultPriceLevel = null;
                                if (cgDefPriceLevel != 0)
                                {
                                    defaultPriceLevel = dfPriceLEvelSetupList[cgDefPriceLevel - 1];
                                }



                                // Both terms rows are read by record id from the held terms table;
                                // the preferences insert dereferences them, so each terms pointer
                                // must match an existing terms record.
                                TermsAutoInsertDataSet.TermRow custTermsRow = GetTermsTableRowById(cgDefTermsPtrZero);
                                TermsAutoInsertDataSet.TermRow suppTermsRow = GetTermsTableRowById(cgDefTermsPtrOne);

                                string cgExportDetail = "";
                                // Arguments are positional and must match the generated Insert
                                // signature exactly. Flag positions come from the preference bit
                                // lists, email texts come from the default email alpha row, terms
                                // values from the two terms rows, and the trailing constants fill
                                // fields with no source value.
                                _companyPreferencesTableAdapter.Insert(
                                                                    coPreferences[4],
                                                                    coPreferences[5],
                                                                    coPreferences[6],
                                                                    coPreferences[7],
                                                                    coPreferences[10],
                                                                    coPreferences[11],
                                                                    coPreferences[21],
                                                                    coPreferences[23],
                                                                    coPreferences[25],
                                                                    coPreferences[26],
                                                                    coPreferences[27],
                                                                    coPreferences[29],
                                                                    moreCoPreferences[7],
                                                                    moreCoPreferences[8],
                                                                    moreCoPreferences[10],
                                                                    moreCoPreferences[18],
                                                                    moreCoPreferences[24],
                                                                    moreCoPreferences[26],
                                                                    moreCoPreferences[27],
                                                                    moreCoPreferences[28],
                                                                    moreCoPreferences[29],
                                                                    moreCoPreferences[30],
                                                                    coPrefence3[8],
                                                                    coPrefence3[16],
                                                                    coPrefence3[17],
                                                                    coPrefence3[22],
                                                                    coPrefence3[23] ? 1 : 0,
                                                                    coPrefence4[4],
                                                                    coPrefence4[5],
                                                                    coPrefence4[21],
                                                                    coPrefence4[22],
                                                                    coPrefence4[23] ? 1 : 0,
                                                                    coPrefence4[27],
                                                                    coPrefence5[2],
                                                                    coPrefence5[3],
                                                                    coPrefence5[20],
                                                                    almWindowsOnTop,
                                                                    weekDayInt,
                                                                    cgDailyAging == 1,
                                                                    cgAgeFirst,
                                                                    cgAgeSecond,
                                                                    cgAgeThird,
                                                                    cgIdentifyAgeBy,
                                                                    stsDate,
                                                                    cgDupInvPOWarnTypeZero,
                                                                    cgDupInvPOWarnTypeOne,
                                                                    cgLockDate,
                                                                    coPrefence4[14],
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo01 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo02 : string.Empty,
                                                                    coPrefence4[16],
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo05 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo06 : string.Empty,
                                                                    coPrefence4[15],
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo03 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo04 : string.Empty,
                                                                    coPrefence4[17],
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo07 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo08 : string.Empty,
                                                                    coPrefence4[18],
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo09 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo10 : string.Empty,
                                                                    coPrefence4[19],
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo11 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo12 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo13 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo14 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo15 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo16 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo17 : string.Empty,
                                                                    alphaRow2 != null ? alphaRow2.AlphaInfo18 : string.Empty,
                                                                    defaultPriceLevel,
                                                                    moreCoPreferences[20],
                                                                    moreCoPreferences[21],
                                                                    cgDefTaxStatusZero,
                                                                    cgDefTaxStatusOne,
                                                                    cgDefTaxStatusFreightZero,
                                                                    cgDefTaxStatusFreightOne,
                                                                    cgDefCreditLimitZero,
                                                                    cgDefCreditLimitOne,
                                                                    custTermsRow.PaymentType,
                                                                    custTermsRow.NumberOfDaysForDiscount,
                                                                    custTermsRow.NumberOfDaysForBalanceDue,
                                                                    custTermsRow.DiscountForEarlyPayment,
                                                                    custTermsRow.ChargeForLatePayment,
                                                                    suppTermsRow.PaymentType,
                                                                    suppTermsRow.NumberOfDaysForDiscount,
                                                                    suppTermsRow.NumberOfDaysForBalanceDue,
                                                                    suppTermsRow.DiscountForEarlyPayment,
                                                                    suppTermsRow.ChargeForLatePayment,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    null,
                                                                    string.Empty,
                                                                    string.Empty,
                                                                    DEFAULT_LAYOUT,
                                                                    string.Empty,
                                                                    string.Empty,
                                                                    "",
                                                                    cgExportDetail,
                                                                    string.Empty,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    false);




                                // Serial numbers shorter than 12 characters are stored as empty;
                                // this runs after the data file id was computed, so GetDataFileId
                                // saw the untrimmed serial.
                                cgSerialNumber = cgSerialNumber.Length < 12 ? string.Empty : cgSerialNumber;

                                // Edition starts at 20 and is replaced by priority: 50 for
                                // multi-location or multi-currency, otherwise 30 for payroll,
                                // otherwise 10 for basic. For example a payroll product without
                                // multi-location or multi-currency gets 30.
                                int editionId = 20;


                                PremierProductInfo productCode = UpgradeVersionLegacyToV1Helper.PremierProductCode;
                                if (productCode.IsMultiLocation || UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled)
                                {
                                    editionId = 50;
                                }
                                else
                                {
                                    if (productCode.IsPayroll)
                                    {
                                        editionId = 30;
                                    }
                                    else
                                    {
                                        if (productCode.IsBasic)
                                        {
                                            editionId = 10;
                                        }
                                    }
                                }
                                // The licence version comes from UpgradeUtility's version
                                // properties, falling back to the constants shown when they are
                                // null.
                                var major = VALNEVIK.Huxley.UpgradeUtility.UpgradeUtility.VersionMajor ?? 2011;
                                var minor = VALNEVIK.Huxley.UpgradeUtility.UpgradeUtility.VersionMinor ?? 0;
                                var edition = editionId;
                                Guid? clientRegistrationId = null;

                                const string clientName = "";

                                // Writes the licence row with the trimmed serial, the edition, the
                                // compliance region as country code, the data file id and the
                                // computed expiry date; registration id and client name are left
                                // null and empty.
                                _licenceTableAdapter.Insert(
                                                         cgSerialNumber,          //serialNumber
                                                         edition,
                                                         (int)_complianceRegion,  //countryCode
                                                         major,               //licenceMajor
                                                         minor,               //licenceMinor
                                                         cgDataFileId,        //datafile Id
                                                         expiryDate,          //expiry date
                                                         cgMaxUsers,          //max User
                                                         false,
                                                         clientRegistrationId, //client Registration 
                                                         clientName,
                                                         false,
                                                         string.Empty,
                                                         string.Empty
                                                        );
                                //for the file data table
                                var fileDataId = Guid.NewGuid();
                                // A new GUID and 16 random bytes make up the file data row for
                                // this company.
                                const int length = FILE_NUMBER_DATA_LENGTH;

                                var rndBytes = new byte[length];
                                // GetNonZeroBytes fills the buffer so that no byte is zero, and
                                // the generator is disposed as soon as the bytes are produced.
                                using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
                                {
                                    rand.GetNonZeroBytes(rndBytes);
                                }
                                _fileDataTableAdapter.Insert(fileDataId, rndBytes);

                                // Bit 8 of coSetup is published as the payroll info flag and bit 9
                                // as the payroll tax table flag, and bit 8 also gates the payroll
                                // inserts below.
                                var coPrInfo = coSetup[8];
                                UpgradeVersionLegacyToV1Helper.PayrollInfo = coPrInfo;
                                UpgradeVersionLegacyToV1Helper.PayrollTaxTable = coSetup[9];

                                // Arguments are positional against the generated Insert signature:
                                // setup and preference bits first, then alpha strings, counters,
                                // validated dates, the packed business week byte, default ids and
                                // rates, card code defaults, journal prefix codes and the seven
                                // business day flags.
                                _companySettingsTableAdapter.Insert(coSetup[0],
                                                                   coSetup[1],
                                                                   coSetup[2],
                                                                   coSetup[3],
                                                                   coSetup[4],
                                                                   coSetup[5],
                                                                   coSetup[6],
                                                                   coPrefence5[17],
                                                                   coPrefence5[18],
                                                                   coPreferences[8],
                                                                   moreCoPreferences[22],
                                                                   coPrefence3[24],
                                                                   coPrefence3[25],
                                                                   coPrefence3[26],
                                                                   coPrefence3[27],
                                                                   alphaRow != null ? alphaRow.AlphaInfo22 : string.Empty,
                                                                   alphaRow != null ? alphaRow.AlphaInfo21 : string.Empty,
                                                                   cgLastJournalNumZero,
                                                                   cgLastJournalNumOne,
                                                                   cgLastJournalNumTwo,
                                                                   cgLastJournalNumThree,
                                                                   cgLastJournalNumFour,
                                                                   cgLastJournalNumFive,
                                                                   cgLastInvNumZero,
                                                                   cgLastInvNumOne,
                                                                   cgPurgeDate,
                                                                   cgLastBackupDate,
                                                                   cgtalExport != 0,
                                                                   buffer,
                                                                   cgLastSlipNum,
                                                                   cgLastVerifyDate,
                                                                   cgLastReceiptNumber,
                                                                   cgDefSalesperson,
                                                                   cgDefCardAccountZero,
                                                                   cgDefCardAccountOne,
                                                                   cgDefBillingRateZero,
                                                                   cgDefBillingRateOne,
                                                                   cgDefCostPerHour,
                                                                   cgDefInvLayoutZero,
                                                                   cgDefInvLayoutOne,
                                                                   cgAoEntityId,
                                                                   cgAoAccountantId,
                                                                   cgDefPaymentMethodZero,
                                                                   cgDefPaymentMethodOne,
                                                                   cgLastPaymentNum,
                                                                   cgPurgeInvoiceDateZeroTwo,
                                                                   cgPurgeInvoiceDateOneTwo,
                                                                   cgPurgeInvDetailDateZero,
                                                                   cgPurgeInvDetailDateOne,
                                                                   cgPaySuperAcct,
                                                                   cgConnectionId,
                                                                   cgePayAccount,
                                                                   (short)iBoxConnections,
                                                                     cardCodesAlphaInfoOne,
                                                                     cgExportLayOutCode,
                                                                     cardCodesAlphaInfoTwo,
                                                                     paymentAgeCustZero,
                                                                     priceLevelCustZero,
                                                                     letterCode,
                                                                     leadingZeroesFlag,
                                                                     categoryCustZero,
                                                                     separator,
                                                                     itemCategoryCustZero,
                                                                     coPrefence3[18],
                                                                     coPrefence4[20],
                                                                     coPrefence4[24],
                                                                     "GJ",
                                                                     "CR",
                                                                     "IJ",
                                                                     coPreferences[9],
                                                                      cgBusinessWeekSunday,
                                                                      cgBusinessWeekMonday,
                                                                      cgBusinessWeekTuesday,
                                                                      cgBusinessWeekWednesday,
                                                                      cgBusinessWeekThursday,
                                                                      cgBusinessWeekFriday,
                                                                      cgBusinessWeekSaturday
                                                                    );

                                // Payroll settings and state tax rows are written only when the
                                // payroll setup bit is set.
                                if (coSetup[8])// this is for prinfo
                                {
                                    const int defaultValue = 1;
                                    // A null base category falls back to 1, the default value of
                                    // this block.
                                    int baseSalaryCategoryId = cgBaseWageRecZero.HasValue ? cgBaseWageRecZero.Value : defaultValue;
                                    int baseHourlyCategoryId = cgBaseWageRecOne.HasValue ? cgBaseWageRecOne.Value : defaultValue;
                                    // The working hour default uses the salary category unless
                                    // that equals 1, in which case the hourly category is used.
                                    // Salary null and hourly 5 give 5, and both null give 1.
                                    int workingHourDefault = baseSalaryCategoryId == defaultValue ? baseHourlyCategoryId : baseSalaryCategoryId;
                                    // since  Default Working Hours  cant be null though cg allows i put one of the category to it. 
                                    //if both category is null put 1. for no category
                                    string value = alphaRow.AlphaInfo06;
                                    // The payslip name option is the payroll tax state plus one,
                                    // so older files, where the state stays 0, get 1.
                                    int paySlipNameOperation = payrollTaxState + 1;
                                    // Bit 7 of the fifth preference column decides whether the
                                    // super rate assistant is needed after the upgrade.
                                    SuperRateAssistantState needSuperAssistant = coPrefence5[7] ? SuperRateAssistantState.UpgradeNeedAssitant : SuperRateAssistantState.UpgradeDoNotNeedAssistant;
                                    // The work week double is cast to decimal here, and the four
                                    // working hour fields all receive the same derived default.
                                    _payrollSettingTableAdapter.Insert(cgPrCurrentYear, (decimal)cgPrWorkWeek, cgPrRoundNetPay,
                                    cgDefSuperFund, baseSalaryCategoryId, baseHourlyCategoryId, workingHourDefault, workingHourDefault, workingHourDefault, workingHourDefault,
                                    value, paySlipNameOperation, null, (int)needSuperAssistant);
                                    string cgTxxLow = alphaRow1 != null ? alphaRow1.AlphaInfo14 : string.Empty;
                                    string altLow = alphaRow1 != null ? alphaRow1.AlphaInfo15 : string.Empty;
                                    // The validated thresholds, reduction values and rate are
                                    // copied into local decimals; for older files they are all
                                    // zero from the defaults above.
                                    decimal lsa = thresholdLower;
                                    decimal mwa = thresholdUpper;
                                    decimal brk = reduceBy;
                                    decimal tar = reducedForEvery;
                                    decimal tlp = Convert.ToDecimal(payrollTaxRate);
                                    // Inserts eight state payroll tax rows with ids 0 to 7, each
                                    // holding the same labels, thresholds and rate, with the last
                                    // three fields set to 0.
                                    for (int i = 0; i < 8; i++)
                                    {
                                        _stateTaxTableAdapter.Insert(
                                                                                                    i,
                                                                                                    cgTxxLow,
                                                                                                    altLow,
                                                                                                    lsa,
                                                                                                    mwa,
                                                                                                    brk,
                                                                                                    tar,
                                                                                                    tlp,
                                                                                                    0, 0, 0);
                                    }
                                }
                                #region Custome feild
                                // Custom field rows are created only when the custom field names
                                // record id is present. Each row is added to the shared in-memory
                                // table, which puts it in the Added state, and then passed to
                                // Update so the adapter inserts it.
                                if (cgCustomFieldNames.HasValue)
                                {
                                    // The first six system fields come from columns 08 to 13 of
                                    // the company alpha record with type None and indexes 0 to 5;
                                    // this reads coAlphaInfoId.Value, so the branch needs that id
                                    // as well.
                                    AlphaFileRow alpharow2r = alphaFileDatas.FindByRecordID(coAlphaInfoId.Value);
                                    CustomFieldRow customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo08;
                                    customeFieldData.FieldIndex = 0;
                                    customeFieldData.FieldType = (int)CustomEntityType.None;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo09;
                                    customeFieldData.FieldIndex = 1;
                                    customeFieldData.FieldType = (int)CustomEntityType.None;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo10;
                                    customeFieldData.FieldIndex = 2;
                                    customeFieldData.FieldType = (int)CustomEntityType.None;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo11;
                                    customeFieldData.FieldIndex = 3;
                                    customeFieldData.FieldType = (int)CustomEntityType.None;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo12;
                                    customeFieldData.FieldIndex = 4;
                                    customeFieldData.FieldType = (int)CustomEntityType.None;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo13;
                                    customeFieldData.FieldIndex = 5;
                                    customeFieldData.FieldType = (int)CustomEntityType.None;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    //CustomFieldTab
                                    alpharow2r = alphaFileDatas.FindByRecordID(cgCustomFieldNames.Value);
                                    // The second record supplies five entity groups of three
                                    // fields each: customer from columns 01 to 03, ship-to from 04
                                    // to 06, item from 07 to 09, supplier from 10 to 12 and
                                    // employee from 13 to 15, each group indexed 0 to 2.
                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo01;
                                    customeFieldData.FieldIndex = 0;
                                    customeFieldData.FieldType = (int)CustomEntityType.Customer;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo02;
                                    customeFieldData.FieldIndex = 1;
                                    customeFieldData.FieldType = (int)CustomEntityType.Customer;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo03;
                                    customeFieldData.FieldIndex = 2;
                                    customeFieldData.FieldType = (int)CustomEntityType.Customer;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo04;
                                    customeFieldData.FieldIndex = 0;
                                    customeFieldData.FieldType = (int)CustomEntityType.ShipTo;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo05;
                                    customeFieldData.FieldIndex = 1;
                                    customeFieldData.FieldType = (int)CustomEntityType.ShipTo;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);


                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo06;
                                    customeFieldData.FieldIndex = 2;
                                    customeFieldData.FieldType = (int)CustomEntityType.ShipTo;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo07;
                                    customeFieldData.FieldIndex = 0;
                                    customeFieldData.FieldType = (int)CustomEntityType.Item;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo08;
                                    customeFieldData.FieldIndex = 1;
                                    customeFieldData.FieldType = (int)CustomEntityType.Item;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo09;
                                    customeFieldData.FieldIndex = 2;
                                    customeFieldData.FieldType = (int)CustomEntityType.Item;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo10;
                                    customeFieldData.FieldIndex = 0;
                                    customeFieldData.FieldType = (int)CustomEntityType.Supplier;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo11;
                                    customeFieldData.FieldIndex = 1;
                                    customeFieldData.FieldType = (int)CustomEntityType.Supplier;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo12;
                                    customeFieldData.FieldIndex = 2;
                                    customeFieldData.FieldType = (int)CustomEntityType.Supplier;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo13;
                                    customeFieldData.FieldIndex = 0;
                                    customeFieldData.FieldType = (int)CustomEntityType.Employee;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo14;
                                    customeFieldData.FieldIndex = 1;
                                    customeFieldData.FieldType = (int)CustomEntityType.Employee;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    customeFieldData = customeFieldDatas.NewCustomFieldRow();
                                    customeFieldData.FieldName = alpharow2r.AlphaInfo15;
                                    customeFieldData.FieldIndex = 2;
                                    customeFieldData.FieldType = (int)CustomEntityType.Employee;
                                    customeFieldData.IsSystem = true;
                                    customeFieldDatas.Rows.Add(customeFieldData);
                                    _customFieldTableAdapter.Update(customeFieldData);

                                    // Marks every row in the shared table as unchanged, so rows
                                    // already sent are not treated as pending changes when later
                                    // company rows add more.
                                    customeFieldDatas.AcceptChanges();
                                }
                                #endregion
                                #region CustomList
                                // Builds fifteen system custom lists from columns 01 to 15 of the
                                // list names alpha record: list types 1 to 5 with three lists
                                // each, indexed 0 to 2 within each type.
                                if (cgCustomListNames.HasValue)
                                {
                                    AlphaFileRow alpharow = alphaFileDatas.FindByRecordID(cgCustomListNames.Value);

                                    CustomListRow customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo01;
                                    customListData.ListIndex = 0;
                                    customListData.ListType = 1;
                                    customListData.IsSystem = true;

                                    custmeListDatas.Rows.Add(customListData);

                                    // Each list row is added to the shared table before Update so
                                    // the adapter sees it as a new row and inserts it.
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo02;
                                    customListData.ListIndex = 1;
                                    customListData.ListType = 1;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo03;
                                    customListData.ListIndex = 2;
                                    customListData.ListType = 1;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);
                                    
                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo04;
                                    customListData.ListIndex = 0;
                                    customListData.ListType = 2;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo05;
                                    customListData.ListIndex = 1;
                                    customListData.ListType = 2;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo06;
                                    customListData.ListIndex = 2;
                                    customListData.ListType = 2;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo07;
                                    customListData.ListIndex = 0;
                                    customListData.ListType = 3;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo08;
                                    customListData.ListIndex = 1;
                                    customListData.ListType = 3;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo09;
                                    customListData.ListIndex = 2;
                                    customListData.ListType = 3;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo10;
                                    customListData.ListIndex = 0;
                                    customListData.ListType = 4;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo11;
                                    customListData.ListIndex = 1;
                                    customListData.ListType = 4;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo12;
                                    customListData.ListIndex = 2;
                                    customListData.ListType = 4;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);

                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo13;
                                    customListData.ListIndex = 0;
                                    customListData.ListType = 5;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo14;
                                    customListData.ListIndex = 1;
                                    customListData.ListType = 5;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    customListData = custmeListDatas.NewCustomListRow();
                                    customListData.ListName = alpharow.AlphaInfo15;
                                    customListData.ListIndex = 2;
                                    customListData.ListType = 5;
                                    customListData.IsSystem = true;
                                    custmeListDatas.Rows.Add(customListData);
                                    _customListTableAdapter.Update(customListData);

                                    // Clears the pending state of all list rows in the shared
                                    // table after the inserts.
                                    custmeListDatas.AcceptChanges();

                                }
                                #endregion
                                #region Tag
                                // Relabels the existing tag rows in table order from the card
                                // codes alpha record; the tag table must have no more rows than
                                // that record has AlphaInfo columns.
                                if (cgCardCodes.HasValue)
                                {

                                    AlphaFileRow alpharow3 = alphaFileDatas.FindByRecordID(cgCardCodes.Value);
                                    // The counter is incremented before use, so the first tag row
                                    // reads "AlphaInfo01", the twelfth "AlphaInfo12", and so on.
                                    short i = 0;
                                    foreach (TagRow tagData in tagDatas)
                                    {
                                        i++;
                                        string key = "AlphaInfo" + i.ToString("00");
                                        // Changing Label marks the row as modified, so the
                                        // adapter's Update issues an update for that tag.
                                        tagData.Label = (string)alpharow3[key];
                                        _tagTableAdaptor.Update(tagData);



                                    }

                                }
                                #endregion
                                // Increments the progress counter by one for the finished company
                                // row and then raises the status change event so listeners see the
                                // new count.
                                EventDetails.CurrentStepItemNumber = ++EventDetails.CurrentStepItemNumber;
                                UpgraderStatusChanged();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Getting menu record from terms table using ID
        /// <summary>
        /// Searches the terms table attached at the start of Migrate by primary key; it returns
        /// null when no terms row has the id, and it needs Migrate to have attached the table
        /// first.
        /// </summary>
        protected TermsAutoInsertDataSet.TermRow GetTermsTableRowById(int recordId)
        {
            return _termsTableHandle.Target.FindByRecordID(recordId);
        }
        #endregion

        #region Inserting Terms table
        /// <summary>
        /// Delegates to MigrateStepHelpers.InsertTermsRow with this step's destination connection
        /// and returns whatever that helper returns.
        /// </summary>
        protected int InsertTermsRow(TermsAutoInsertDataSet.TermRow termsRow)
        {
            return MigrateStepHelpers.InsertTermsRow(termsRow, DestDbCeConnection);
        }
        #endregion

        #region Field Name and Description
        /// <summary>
        /// Returns 34 payment summary field names whose positions line up one to one with the
        /// descriptions from GetFieldDescriptionList; several names repeat, and their descriptions
        /// are what tell those entries apart.
        /// </summary>
        protected static string[] GetFieldNameList()
        {
            return new[]
                       {
                          "Gross Payments",
                          "Allowance 1",
                          "Allowance 2",
                          "Allowance 3",
                          "Allowance 4",
                          "Allowance 5",
                          "Allowance 6",
                          "Allowance 7",
                          "Allowance 8",
                          "Allowance 9",
                          "Lump Sum Payments A",
                          "Lump Sum Payments A",
                          "Lump Sum Payments B",
                          "Lump Sum Payments D",
                          "Lump Sum Payments E",
                          "Lump Sum Payments E",
                          "Lump Sum Payments E",
                          "Work Place Giving 1",
                          "Work Place Giving 2",
                          "Work Place Giving 3",
                          "Deduction 1 - Union Fees",
                          "Deduction 2 - Prof Assoc",
                          "Deduction 3",
                          "Deduction 4",
                          "Deduction 5",
                          "Deduction 6",
                          "CDEP Salary or Wages",
                          "Exempt Foreign Income",
                          "Total Tax Withheld",
                          "ETP - Taxable component",
                          "ETP - Tax free component",
                          "ETP - Tax Withheld",
                          "Reportable Superannuation",
                          "Reportable Fringe Benefit"
                       };
        }

        /// <summary>
        /// Builds the 34 descriptions for the given year; entries 10 and 11 are fixed texts,
        /// entries 14 to 16 depend on the year, and all the others are empty.
        /// </summary>
        protected String[] GetFieldDescriptionList(int year)
        {
            // Must be in the same sequence as GetFieldNameList()
            string teminationBenefitsAccruedIn = String.Format("Accrued in {0}-{1}", year - 2, year - 1);
            // For a year Y the earlier accrual entry reads "Accrued in (Y-3)-(Y-2)", one year
            // before the entry above, which reads "Accrued in (Y-2)-(Y-1)".
            string teminationBenefitsAccruedPreviously = String.Format("Accrued in {0}-{1}", year - 3, year - 2);
            // The third year-based entry names the first of July of year Y-3 as its cut-off.
            string noTaxAccruedIn = String.Format("Accrued prior to 1/7/{0}", year - 3);

            return new[]
                      {
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "Termination",
                          "Redundancy",
                          "",
                          "",
                          teminationBenefitsAccruedIn,
                          teminationBenefitsAccruedPreviously,
                          noTaxAccruedIn,
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          "",
                          ""
                      };
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Calls the base dispose first, then, only for explicit disposal, releases the adapters
        /// and the held terms table; finalizer calls stop after the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing) return;
            _companyDefAccountsTableAdapter.Dispose();
            _companyTableAdpter.Dispose();
            _companyPreferencesTableAdapter.Dispose();
            _licenceTableAdapter.Dispose();
            _companySettingsTableAdapter.Dispose();
            _payrollSettingTableAdapter.Dispose();
            _priceLevelDataAdapter.Dispose();
            _customFieldTableAdapter.Dispose();
            _customListTableAdapter.Dispose();
            _tagTableAdaptor.Dispose();
            _termTableAdapter.Dispose();
            _accountingPropertiesTableAdapter.Dispose();
            // Disposing the handle releases the terms table attached in Migrate, so
            // GetTermsTableRowById must not be called after this.
            _termsTableHandle.Dispose();
            _stateTaxTableAdapter.Dispose();
            _elecReportSpecTableAdapter.Dispose();
            _electRepSpecTemplateTableAdapter.Dispose();
            _reportPaymentSummaryTableAdapter.Dispose();
            _paymentSummarySessionTableAdapter.Dispose();
            _paymSumCompContactDetTableAdapter.Dispose();
            _paymSumCompDetailsTableAdapter.Dispose();
        }
        #endregion
    }
}
