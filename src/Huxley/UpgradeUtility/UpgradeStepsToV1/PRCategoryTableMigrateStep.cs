/*
 * Copies payroll category records from the source table rows into the destination PayrollCategory
 * table, then builds the map tables that refer back to those categories. Migrate reads each source
 * row once. It turns the row's source type code and flag bits into a destination type plus
 * calculation fields, inserts the row under its own record id, and fills calcTypemaps and
 * limitTypemaps; references to categories not yet seen are patched afterwards with UPDATE
 * statements. It then writes default category ids into PayrollSettings and makes a second pass
 * over the helper's list rows to insert state tax, exemption, payment summary field and linked
 * super maps, which needs the finished type maps. State is shared through static members of
 * UpgradeVersionLegacyToV1Helper: PayrollInfo, PremPRLstMap, the base ids, default accounts and
 * fiscal year are read, and PayrollCategoryLinkedCat, PRCategoryIdTypeMap and
 * PRSuperannuationExpenseOrExpensePayrollAcctMap are set.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using API.Upgrader;
    using Huxley.UpgradeUtility.DataSets;
    using VALNEVIK.Huxley.UpgradeUtility;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.PayrollCategoryDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.LinkedPayrollCategoryMapDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.StatePayrollTaxPayrollCategoryDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.PayrollSettingsDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ExemptPayrollCategoryMapDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.ReportablePaymentSummaryFieldPayrollCategoryMapDataSetTableAdapters;
    using VALNEVIK.Huxley.MigrationTool.PrmReader;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.SqlServerCe;

    /// <summary>
    /// One migration step built on MigrateStep, from which it uses PrmTableAccessor,
    /// DestDbCeConnection, EventDetails and UpgraderStatusChanged; every destination write goes
    /// through the single DestDbCeConnection.
    /// </summary>
    internal class PRCategoryTableMigrateStep : MigrateStep
    {
        #region Private Constants and Fields

        #region Property File Data Items

        // Premier Payroll Category Types
        private enum PremPRCatType
        {
            /// <summary>
            /// Source REC_TYPE codes that Migrate recognises; each branch replaces the code with a
            /// destination type (Wagetype gives 2, 6 or 11, Deducttype 3, Entitletype 4, Empexptype
            /// 5, Taxcattype 7, Supertype 8, 9 or 10, with the exceptions traced in Migrate). A row
            /// whose code matches none is logged and still inserted with its raw code.
            /// </summary>
            Wagetype = 38,
            Deducttype = 39,
            Taxcattype = 40,
            Empexptype = 41,
            Entitletype = 50,
            Supertype = 205
        }

        // Premier Payroll wage sort order for Wage types
        private enum PremPRSortOrder
        {
            /// <summary>
            /// Values of the sortOrder column, read only for wage rows whose ISDETAIL value is 0.
            /// Only GrossWages, FederalWages, GrossHours and FederalHours have cases in Migrate; a
            /// default wage row with StateWages, LocalWages or any other order keeps the source
            /// type 38 and an empty byteName.
            /// </summary>
            GrossWages = 0,
            FederalWages = 1,
            StateWages = 2,
            LocalWages = 4,
            GrossHours = 32,
            FederalHours = 33
        }

        // Premier Payroll Superannuation types
        private enum PremPRSuperType
        {
            /// <summary>
            /// Values that ShortFromBitArray reads from FLAG at 10, 3 for super rows. MaxSuperType
            /// has no case, so a row with that value, or any other unmatched value, keeps type 205,
            /// paytype 0 and a null superContributionType.
            /// </summary>
            EmployeeAdditional = 0,
            EmployerAdditional = 1,
            Productivity = 2,
            Redundancy = 3,
            SalarySacrifice = 4,
            Spouse = 5,
            SuperannuationGuarantee = 6,
            MaxSuperType = 7
        }
        #endregion

        /// <summary>
        /// List type codes compared with the first entry of each PremPRLstMap row in the second
        /// pass. The box range is inclusive, so 78 through 109 gives payment summary fields 1
        /// through 32.
        /// </summary>
        private const int PR_LEXM_TYPE = 72;
        private const int PAY_TAX_LIST_TYPE = 228;
        private const int PR_LINKED_SUPER_CATEGORIES_TYPE = 229;
        private const int PR_Box_0_Type = 78;
        private const int PR_Box_31_Type = 109;

        /// <summary>
        /// Column names of the source rows. FLAG holds a BitArray whose single bits and bit fields
        /// supply most flags and calculation types.
        /// </summary>
        private const string FLAG = "prcf";
        private const string PAYABLEACCT = "payableAcct";
        private const string EXPENSEACCT = "expenseAcct";
        /// <summary>
        /// Fixed name column holding bytes that PrmDataUtility.ByteArrayToString turns into the
        /// category name.
        /// </summary>
        private const string NAME = "name[32]";
        /// <summary>
        /// Read as Int16 into superWagesSortOrder; for wage rows, 0 selects the default wages and
        /// hours path and any other value selects the detail wage path.
        /// </summary>
        private const string ISDETAIL = "isDetail";
        
        // Deduction Category
        private const string DEDUCTPCT = "deductPct";
        private const string LIMITPCT = "limitPct";
        private const string DEDUCTAMT = "deductAmt";
        private const string LIMITAMT = "limitAmt";
        /// <summary>
        /// The Pct base columns carry record ids of other categories, cast to int? and resolved
        /// through calcTypemaps, while the Amt base columns are cast to short and passed on
        /// unchanged.
        /// </summary>
        private const string DEDUCTPCTBASE = "deductPctBase";
        private const string LIMITPCTBASE = "limitPctBase";
        private const string DEDUCTAMTBASE = "deductAmtBase";
        private const string LIMITAMTBASE = "limitAmtBase";

        /// <summary>
        /// Threshold amount, read only by employer expense and super rows.
        /// </summary>
        private const string THRESHOLD = "threshold";

        // Wage
        private const string SORT_ORDER = "sortOrder";
        /// <summary>
        /// Columns read only by detail wage rows.
        /// </summary>
        private const string REDUCE_BASE_HOURS = "reduceBaseHours";
        private const string PAY_MULT = "payMult";
        private const string FIXED_RATE = "fixedRate";


        /// <summary>
        /// Passed only to CDEPBitDeterminer, whose result shifts payment summary box ids in 2013.
        /// </summary>
        private readonly ISuperFile _superFile;

        /// <summary>
        /// Adapters for every destination table this step writes or reads; the constructor binds
        /// each to DestDbCeConnection and Dispose releases them.
        /// </summary>
        private readonly PayrollCategoryTableAdapter _prCatTableAdapter;
        private readonly LinkedPayrollCategoryMapTableAdapter _linkedWagesCatTableAdapter;
        private readonly StatePayrollTaxPayrollCategoryTableAdapter _stateTaxPRCatAdapter;

        private readonly PayrollSettingsTableAdapter _prSettingTableAdapter;
        private readonly ExemptPayrollCategoryMapTableAdapter _exemptPRCatMapAdapter;
        private readonly ReportablePaymentSummaryFieldPayrollCategoryMapTableAdapter _repPsfprCategoryMapTable;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Creates every adapter on the base step's DestDbCeConnection, so all inserts and updates
        /// in Migrate and the settings read share one connection. superFile is kept only for the
        /// CDEP check.
        /// </summary>
        public PRCategoryTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _superFile = superFile;
            _prCatTableAdapter = new PayrollCategoryTableAdapter { Connection = DestDbCeConnection };
            _linkedWagesCatTableAdapter = new LinkedPayrollCategoryMapTableAdapter() { Connection = DestDbCeConnection };
            _stateTaxPRCatAdapter = new StatePayrollTaxPayrollCategoryTableAdapter() { Connection = DestDbCeConnection };

            _prSettingTableAdapter = new PayrollSettingsTableAdapter() { Connection = DestDbCeConnection };
            _exemptPRCatMapAdapter = new ExemptPayrollCategoryMapTableAdapter() { Connection = DestDbCeConnection };
            _repPsfprCategoryMapTable = new ReportablePaymentSummaryFieldPayrollCategoryMapTableAdapter() { Connection = DestDbCeConnection };

            EventDetails.StepDescription = "Payroll Category Table";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes nothing when the helper reports no payroll data. Otherwise the order of steps
        /// matters. The row loop must finish before deferred references are resolved, because both
        /// the record and the referenced category must be in calcTypemaps. Settings are updated
        /// next. The list pass comes last, because it looks up slot ids in the complete
        /// calcTypemaps and limitTypemaps and follows the tax chain in prCalculationBasisPremId.
        /// </summary>
        protected override void Migrate()
        {
            // On this early return PRCategoryIdTypeMap,
            // PRSuperannuationExpenseOrExpensePayrollAcctMap and PayrollCategoryLinkedCat are left
            // as they were.
            if (!UpgradeVersionLegacyToV1Helper.PayrollInfo)
                return;

            // Destination table taken from the first table mapping and handed to
            // AutoIdentityInsertEnabler for the explicit-id inserts below.
            var prCatTable = _prCatTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var recCount = 0;
            // prSeq holds the record id of the latest tax category kept so far, and Premper counts
            // the tax rows seen across the whole loop.
            var prSeq = 0;
            var Premper = 0;
            int? salWagesDefCatId = null;
            int? hourWagesDefCatId = null;
            int? stateTaxCatId = null;
            int? grossWagesDefCatId = null;
            int? grossHourDefCatId = null;
            int? fedHourDefCatId = null;
            int? fedWagesDefCatId = null;
            // Tax category chain: the key is a tax record id that was deleted, the value is the id
            // of the tax record that replaced it.
            var prCalculationBasisPremId = new Dictionary<int, int>();
            // Maps a record id to {payable account, expense account} for categories of type 10 or
            // 5.
            var prCalculationPropertyIds = new Dictionary<int, int[]>();
            // Deferred calculation basis references: the key is the referring record id, the value
            // is the referenced id, which was not yet seen when the row was read.
            var extraCalculationPropertyIds = new Dictionary<int, int>();
            // Each list row is read by index: [0] list type, [1] subject category id, [2] option,
            // [3] to [22] twenty slot ids.
            var premSuperLstTable = UpgradeVersionLegacyToV1Helper.PremPRLstMap;
            // Deferred limit references, keyed the same way as extraCalculationPropertyIds.
            var extraLimitPayrollCategoryRecordIds = new Dictionary<int, int>();
            // Maps a record id to its destination type as inserted, except that detail wages with
            // salWagesSortOrder 0 are stored as 1 instead of 2; every calculation, limit,
            // exemption and box lookup uses this map.
            var calcTypemaps = new Dictionary<int, int>();
            // Maps a record id to its paytype: 1 for deductions, 2, 3 or 4 for matched super
            // types, 0 otherwise. It is used only to fill the state tax map.
            var limitTypemaps = new Dictionary<int, int>();
            // Reset before the loop, so the entitlement links recorded below start from an empty
            // map.
            UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat = new Dictionary<int, List<int>>();

            // Read once before the loop; isCDEPMissing is used only when shifting 2013 payment
            // summary box ids.
            var cdepDeterminator = new CDEPBitDeterminer(_superFile);
            bool isCDEPMissing = cdepDeterminator.IsCDEPMissing;

            // Every PayrollCategory insert with an explicit recordId, and every tax deletion,
            // happens inside this scope; the enabler is disposed before the deferred UPDATE
            // statements run.
            using (new AutoIdentityInsertEnabler(prCatTable, DestDbCeConnection))
            {
                foreach (var dataRow in PrmTableAccessor.DataRows)
                {
                    // recordId becomes the destination RecordID and the key of every map in this
                    // method.
                    var recordId = (Int32)dataRow[REC_ID];
                    var premierPRCatTypeRaw = (Int16)dataRow[REC_TYPE];
                    // Starts as the raw source code and is overwritten by the matching branch;
                    // whatever it holds at the insert is the stored type.
                    int premierPRCatType = premierPRCatTypeRaw;
                    // Per-row defaults: any field a branch does not set is inserted as null,
                    // except wagesFlagOption, which starts at 0, and the empty name and byteName
                    // strings.
                    var payrollCatName = string.Empty;
                    bool isUpdateLinkWagesCat = false;
                    int? payrollExpln = null;
                    decimal? mulFactor = null;
                    decimal? fixedRate = null;
                    int? wagesFlagOption = 0;
                    bool? reduceBaseHours = null;
                    int? deductCalType = null;
                    decimal? deductPercent = null;
                    decimal? deductAmount = null;
                    int? deductAmountBase = null;
                    decimal? fixedAmount = null;
                    int? limitCalType = null;
                    decimal? limitPercent = null;
                    decimal? limitAmount = null;
                    int? limitAmountBase = null;
                    int? calculationBasicCategoryId = null;
                    int? calculationBasisPayrollCategoryType = null;
                    int? limitPayrollCategoryId = null;
                    int? limitPayrollCategoryType = null;
                    bool? collectGrossWages = null;
                    bool? reduceThresholdByLeaveAllowances = null;
                    decimal? threshold = null;
                    int? expenseAccountId = null;
                    decimal? exclusionLimit = null;
                    int? superContributionType = null;
                    var byteName = string.Empty;
                    var taxcatSubList = new List<int>();
                    int? salWagesSortOrder = null;
                    var paytype = 0;
                    // Bit 1 of FLAG is read for every row but used only by detail wages, to set
                    // salWagesSortOrder.
                    var flag = ((BitArray)dataRow[FLAG])[1];

                    var superWagesSortOrder = (Int16)dataRow[ISDETAIL];

                    if ((int)PremPRCatType.Wagetype == premierPRCatType)
                    {
                        // ISDETAIL 0 marks the default amount rows; each matched case records its
                        // id as a PayrollSettings default and sets isUpdateLinkWagesCat.
                        if (0 == superWagesSortOrder)
                        {
                            var sequence = (Int16)dataRow[SORT_ORDER];

                            switch (sequence)
                            {
                                // Wages orders give type 6 and hours orders give type 11; byteName
                                // tags which total the row carries.
                                case (int)PremPRSortOrder.GrossWages:
                                    premierPRCatType = 6;
                                    byteName = "GrossWagesAmount";
                                    grossWagesDefCatId = recordId;
                                    isUpdateLinkWagesCat = true;
                                    break;

                                case (int)PremPRSortOrder.FederalWages:
                                    premierPRCatType = 6;
                                    byteName = "FederalWagesAmount";
                                    fedWagesDefCatId = recordId;
                                    isUpdateLinkWagesCat = true;
                                    break;

                                case (int)PremPRSortOrder.GrossHours:
                                    premierPRCatType = 11;
                                    byteName = "GrossHoursAmount";
                                    grossHourDefCatId = recordId;
                                    isUpdateLinkWagesCat = true;
                                    break;

                                case (int)PremPRSortOrder.FederalHours:
                                    premierPRCatType = 11;
                                    byteName = "FederalHoursAmount";
                                    fedHourDefCatId = recordId;
                                    isUpdateLinkWagesCat = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Detail wage: stored as 2, with salWagesSortOrder 1 when FLAG bit 1
                            // is set and 0 otherwise; after the insert, the 0 case is mapped to
                            // type 1 in calcTypemaps.
                            premierPRCatType = 2;
                            salWagesSortOrder = flag ? 1 : 0;
                            paytype = 0;
                            payrollExpln = (int?) dataRow[EXPENSEACCT];
                            // Only the value 1 gives true; 0, 2 or any other value gives false.
                            reduceBaseHours = (((Int16) dataRow[REDUCE_BASE_HOURS]) == 1);
                            wagesFlagOption = ((BitArray)dataRow[FLAG])[5] ? 1 : 0;
                            mulFactor = (decimal?)dataRow[PAY_MULT];
                            // A zero multiplier becomes 1.0: 0 is stored as 1.0, while null stays
                            // null and 1.5 stays 1.5.
                            if(mulFactor.HasValue && mulFactor.Value == 0.0M)
                                mulFactor = 1.0M;

                            fixedRate = (decimal?)dataRow[FIXED_RATE];
                        }

                        // description
                        payrollCatName = PrmDataUtility.ByteArrayToString((byte[]) dataRow[NAME]);
                        // set the deafult pay category id for bases wage 
                        if (UpgradeVersionLegacyToV1Helper.BaseHourlyCategoryId == recordId)
                        {
                            // Checked after the type is set, for default and detail wage rows
                            // alike; because of the else, an id equal to both base ids becomes
                            // only the hourly default.
                            isUpdateLinkWagesCat = true;
                            hourWagesDefCatId = recordId;
                        }
                        else if (UpgradeVersionLegacyToV1Helper.BaseSalaryCategoryId == recordId)
                        {
                            isUpdateLinkWagesCat = true;
                            salWagesDefCatId = recordId;
                        }
                    }
                    else if ((int)PremPRCatType.Deducttype == premierPRCatType)
                    {
                        // Deduction: type 3 and paytype 1. Both the calculation base and the limit
                        // base are resolved through calcTypemaps, and fixedAmount is set to 0 for
                        // the insert.
                        premierPRCatType = 3;
                        paytype = 1;

                        // description - convert byte[] to string
                        payrollCatName = PrmDataUtility.ByteArrayToString((byte[])dataRow[NAME]);

                        payrollExpln = (int?) dataRow[PAYABLEACCT];

                        // Calculation type comes from the FLAG field that ShortFromBitArray reads
                        // at 6, 2; the limit type below comes from 8, 2.
                        deductCalType = (int)PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAG], 6, 2);
                        
                        // set deduction catergory deductPercent
                        deductPercent = (decimal?) dataRow[DEDUCTPCT];
                        // set deduction catergory deductAmount
                        deductAmount = (decimal?) dataRow[DEDUCTAMT];
                        // Only deduction amounts are rounded, to two places with midpoints away
                        // from zero: 12.345 becomes 12.35 and -12.345 becomes -12.35.
                        if (deductAmount.HasValue)
                            deductAmount = decimal.Round(deductAmount.Value, 2, MidpointRounding.AwayFromZero);
                        // set deduction catergory deductAmountBase
                        deductAmountBase = (short)dataRow[DEDUCTAMTBASE];
                        // set deduction catergory deduction limit base value
                        limitCalType = (int)PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAG], 8, 2);
                        // set deduction catergory deduction limit percent
                        limitPercent = (decimal?) dataRow[LIMITPCT];
                        // set deduction catergory deduction limit amount
                        limitAmount = (decimal?) dataRow[LIMITAMT];
                        // set deduction catergory deduction limit amount
                        limitAmountBase = (short)dataRow[LIMITAMTBASE];
                        // set deduction catergory deductPctBase
                        calculationBasicCategoryId = (int?) dataRow[DEDUCTPCTBASE];
                        // set deduction catergory limitPctBase
                        limitPayrollCategoryId = (int?) dataRow[LIMITPCTBASE];

                        // let the mandatory fields have a value for Insert
                        fixedAmount = 0;
                        // A basis id is resolved at once only if that category was inserted
                        // earlier in the loop; the type comes from GetCalculationBasicPRType,
                        // given this row's type and the basis category's mapped type.
                        if (calculationBasicCategoryId != null)
                        {
                            calculationBasisPayrollCategoryType = calcTypemaps.ContainsKey(calculationBasicCategoryId.Value)
                                                                      ? GetCalculationBasicPRType(premierPRCatType,
                                                                          calcTypemaps[calculationBasicCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            // When the basis id comes later in the loop, or never appears, the
                            // type is stored as null, a warning is logged, and the pair is kept
                            // for the UPDATE after the loop.
                            if (calculationBasisPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraCalculationPropertyIds.Add(recordId, calculationBasicCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find calculationBasisPayrollCategoryId: " + calculationBasicCategoryId);
                            }
                        }
                        if (limitPayrollCategoryId != null)
                        {
                            // The limit type is also looked up in calcTypemaps, not limitTypemaps,
                            // and is resolved with GetLimitPayrollCategoryType.
                            limitPayrollCategoryType = calcTypemaps.ContainsKey(limitPayrollCategoryId.Value)
                                                                      ? GetLimitPayrollCategoryType(premierPRCatType,
                                                                          calcTypemaps[limitPayrollCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            // Deferred limit references are patched by the second
                            // UpdateCalculationBasicPRType call, the one with isCalcBasic false.
                            if (limitPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraLimitPayrollCategoryRecordIds.Add(recordId, limitPayrollCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find limitPayrollCategoryId: " + limitPayrollCategoryId);
                            }
                        }
                    }
                    else if ((int)PremPRCatType.Empexptype == premierPRCatType)
                    {
                        // Employer expense: type 5, with paytype left at 0. Unlike deductions, it
                        // keeps an expense account and a threshold, and its amount is not rounded.
                        premierPRCatType = 5;

                        // description - convert byte[] to string
                        payrollCatName = PrmDataUtility.ByteArrayToString((byte[]) dataRow[NAME]);
                        payrollExpln = (int?) dataRow[PAYABLEACCT];

                        expenseAccountId = (int?) dataRow[EXPENSEACCT];
                        // Only this branch reduces the calculation field by one: a field of 2 is
                        // stored as 1 and a field of 0 as -1.
                        deductCalType = PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAG], 6, 2) - 1;
                        // Bit 15 of FLAG gives collectGrossWages for employer expense, entitlement
                        // and super rows.
                        collectGrossWages = ((BitArray)(dataRow[FLAG]))[15];
                        // set deduction catergory deductPercent
                        deductPercent = (decimal?)dataRow[DEDUCTPCT];
                        // set deduction catergory deductAmountBase
                        deductAmountBase = (Int16) dataRow[DEDUCTAMTBASE];
                        // set deduction catergory deductAmount
                        deductAmount = (decimal?) dataRow[DEDUCTAMT];
                        limitCalType = (int)PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAG], 8, 2);
                        limitPercent = (decimal?) dataRow[LIMITPCT];
                        limitAmount = (decimal?) dataRow[LIMITAMT];
                        limitAmountBase = (short)dataRow[LIMITAMTBASE];
                        calculationBasicCategoryId = (int?) dataRow[DEDUCTPCTBASE];
                        limitPayrollCategoryId = (int?) dataRow[LIMITPCTBASE];
                        threshold = (decimal?) dataRow[THRESHOLD];

                        // let the mandatory fields have a value for Insert
                        fixedAmount = 0.0M;
                        // Same resolve-or-defer logic as the deduction branch, but with this row's
                        // type 5, so GetCalculationBasicPRType uses its wider employer expense
                        // table.
                        if (calculationBasicCategoryId != null)
                        {
                            calculationBasisPayrollCategoryType = calcTypemaps.ContainsKey(calculationBasicCategoryId.Value)
                                                                      ? GetCalculationBasicPRType(premierPRCatType,
                                                                          calcTypemaps[calculationBasicCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            if (calculationBasisPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraCalculationPropertyIds.Add(recordId, calculationBasicCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find calculationBasisPayrollCategoryId: " + calculationBasicCategoryId);
                            }
                        }
                        if (limitPayrollCategoryId != null)
                        {
                            limitPayrollCategoryType = calcTypemaps.ContainsKey(limitPayrollCategoryId.Value)
                                                                      ? GetLimitPayrollCategoryType(premierPRCatType,
                                                                          calcTypemaps[limitPayrollCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            if (limitPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraLimitPayrollCategoryRecordIds.Add(recordId, limitPayrollCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find limitPayrollCategoryId: " + limitPayrollCategoryId);
                            }
                        }
                    }
                    else if ((int)PremPRCatType.Entitletype == premierPRCatType)
                    {
                        // Entitlement: type 4, paytype 0. Unlike the other calculated types,
                        // fixedAmount comes from the deductAmt column, only a calculation basis is
                        // resolved, and no limit fields are read.
                        premierPRCatType = 4;
                        deductCalType = (int) PrmDataUtility.ShortFromBitArray((BitArray) dataRow[FLAG], 6, 2);
                        collectGrossWages = ((BitArray)(dataRow[FLAG]))[15];
                        // Bit 22 of FLAG is read only for entitlements.
                        reduceThresholdByLeaveAllowances = ((BitArray)(dataRow[FLAG]))[22];
                        payrollCatName = PrmDataUtility.ByteArrayToString((byte[])dataRow[NAME]);
                        deductPercent = (decimal?) dataRow[DEDUCTPCT];
                        fixedAmount = (decimal?) dataRow[DEDUCTAMT];
                        calculationBasicCategoryId = (int?) dataRow[DEDUCTPCTBASE];
                        deductAmountBase = (Int16) dataRow[DEDUCTAMTBASE];
                        if (calculationBasicCategoryId != null)
                        {
                            calculationBasisPayrollCategoryType = calcTypemaps.ContainsKey(calculationBasicCategoryId.Value)
                                                                      ? GetCalculationBasicPRType(premierPRCatType,
                                                                          calcTypemaps[calculationBasicCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            if (calculationBasisPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraCalculationPropertyIds.Add(recordId, calculationBasicCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find calculationBasisPayrollCategoryId: " + calculationBasicCategoryId);
                            }
                        }
                        // Collects the linked categories for this entitlement from list rows of
                        // type 224 whose subject id is this record.
                        if (premSuperLstTable.Count > 0)
                        {
                            foreach (var suCatRow in premSuperLstTable)
                            {
                                var premierPRCatTypeLst = suCatRow[0];
                                if (suCatRow[1] == recordId && premierPRCatTypeLst == 224)
                                {
                                    // Slots are entries 3 to 22, and zero or negative ids are
                                    // skipped; for example, slots 14, 0 and 21 followed by zeros
                                    // add 14 and 21.
                                    for (int j = 0; j < 20; j++)
                                    {
                                        if (suCatRow[j + 3] > 0)
                                            taxcatSubList.Add(suCatRow[j + 3]);
                                    }
                                }
                            }
                        }
                    }
                    else if ((int)PremPRCatType.Taxcattype == premierPRCatType)
                    {
                        // Tax category: type 7, paytype 0. Only the last tax row in the loop
                        // survives; each earlier one is deleted when the next one arrives.
                        premierPRCatType = 7;
                        ++Premper;
                        if (1 == Premper)
                        {
                            prSeq = recordId;
                        }
                        // description - convert byte[] to string
                        payrollCatName = PrmDataUtility.ByteArrayToString((byte[]) dataRow[NAME]);

                        // payable account
                        payrollExpln = (int?) dataRow[PAYABLEACCT];
                        // A null payable account falls back to the company default account stored
                        // under key 24 when that key exists; otherwise it stays null.
                        if (payrollExpln == null) // Set the default account
                            if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(24))
                                payrollExpln = UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[24];

                        // Example with tax rows 10, 12 and 15 in that order: at 12 the chain gets
                        // 10→12 and row 10 is deleted; at 15 it gets 12→15 and row 12 is deleted,
                        // leaving 15. The exemption pass follows 10→12→15, so old references land
                        // on 15.
                        if (Premper > 1)
                        {
                            prCalculationBasisPremId.Add(prSeq, recordId);
                            // The previous tax row is deleted before the current one is inserted
                            // below, and it is removed from calcTypemaps, while limitTypemaps
                            // keeps its entry.
                            DeleteRow(DestDbCeConnection, prSeq);
                            calcTypemaps.Remove(prSeq);
                            prSeq = recordId;
                        }
                    }
                    else if ((int)PremPRCatType.Supertype == premierPRCatType)
                    {
                        // The super kind, read from the FLAG field at 10, 3, picks the type,
                        // paytype and contribution type; for example, 6 gives type 10, paytype 4
                        // and contribution 3, and 4 gives type 8, paytype 3 and contribution 0.
                        var superType = PrmDataUtility.ShortFromBitArray((BitArray) dataRow[FLAG], 10, 3);

                        switch (superType)
                        {
                            case (int)PremPRSuperType.EmployeeAdditional:
                                premierPRCatType = 9;
                                paytype = 2;
                                superContributionType = 0;
                                break;

                            case (int)PremPRSuperType.EmployerAdditional:
                                premierPRCatType = 10;
                                paytype = 4;
                                superContributionType = 0;
                                break;

                            case (int)PremPRSuperType.Productivity:
                                premierPRCatType = 10;
                                paytype = 4;
                                superContributionType = 1;
                                break;

                            case (int)PremPRSuperType.Redundancy:
                                premierPRCatType = 10;
                                paytype = 4;
                                superContributionType = 2;
                                break;

                            case (int)PremPRSuperType.SalarySacrifice:
                                premierPRCatType = 8;
                                paytype = 3;
                                superContributionType = 0;
                                break;

                            case (int)PremPRSuperType.SuperannuationGuarantee:
                                premierPRCatType = 10;
                                paytype = 4;
                                superContributionType = 3;
                                break;

                            case (int)PremPRSuperType.Spouse:
                                premierPRCatType = 9;
                                paytype = 2;
                                superContributionType = 1;
                                break;
                        }

                        deductCalType = (int)PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAG], 6, 2);
                        collectGrossWages = ((BitArray)(dataRow[FLAG]))[15];

                        // description - convert byte[] to string
                        payrollCatName = PrmDataUtility.ByteArrayToString((byte[]) dataRow[NAME]);
                        payrollExpln = (int?) dataRow[PAYABLEACCT];

                        // Only type 10 rows carry an expense account; types 8 and 9 leave it null.
                        if (10 == premierPRCatType)
                        {
                            expenseAccountId = (int?) dataRow[EXPENSEACCT];
                        }
                        deductPercent = (decimal?) dataRow[DEDUCTPCT];
                        limitPercent = (decimal?) dataRow[LIMITPCT];
                        deductAmount = (decimal?) dataRow[DEDUCTAMT];
                        limitAmount = (decimal?) dataRow[LIMITAMT];
                        calculationBasicCategoryId = (int?) dataRow[DEDUCTPCTBASE];
                        limitPayrollCategoryId = (int?) dataRow[LIMITPCTBASE];
                        deductAmountBase = (Int16) dataRow[DEDUCTAMTBASE];
                        limitAmountBase = (short)dataRow[LIMITAMTBASE];
                        // Column named by a literal and read only for super rows.
                        exclusionLimit = (decimal?) dataRow["exclusionLimit"];

                        threshold = (decimal?) dataRow[THRESHOLD];
                        limitCalType = (int)PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAG], 8, 2);
                        // let the mandatory fields have a value for Insert
                        fixedAmount = 0.0M;

                        // Same resolve-or-defer logic, with this row's type 8, 9 or 10, or 205
                        // when no case matched, in which case both helpers return 0 rather than
                        // null.
                        if (calculationBasicCategoryId != null)
                        {
                            calculationBasisPayrollCategoryType = calcTypemaps.ContainsKey(calculationBasicCategoryId.Value)
                                                                      ? GetCalculationBasicPRType(premierPRCatType,
                                                                          calcTypemaps[calculationBasicCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            if (calculationBasisPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraCalculationPropertyIds.Add(recordId, calculationBasicCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find calculationBasisPayrollCategoryId: " + calculationBasicCategoryId);
                            }
                        }
                        if (limitPayrollCategoryId != null)
                        {
                            limitPayrollCategoryType = calcTypemaps.ContainsKey(limitPayrollCategoryId.Value)
                                                                      ? GetLimitPayrollCategoryType(premierPRCatType,
                                                                          calcTypemaps[limitPayrollCategoryId.Value]
                                                                          )
                                                                      : (int?)null;
                            if (limitPayrollCategoryType == null) // dependency issue, will re-check later
                            {
                                extraLimitPayrollCategoryRecordIds.Add(recordId, limitPayrollCategoryId.Value);
                                UpgradeLogging.WarningList.Add("PRCategory table RecId: " + recordId + " could not find limitPayrollCategoryId: " + limitPayrollCategoryId);
                            }
                        }
                    }
                    else
                    {
                        // Unknown codes get a warning but fall through to the insert with the raw
                        // code, an empty name and default fields, and they are added to both type
                        // maps.
                        UpgradeLogging.WarningList.Add("Unknown Payroll Category Type :" + premierPRCatTypeRaw);
                    }

                    // Positional insert into PayrollCategory: the argument order must match the
                    // adapter's Insert parameters, and recordId is written as the row's id.
                    _prCatTableAdapter.Insert(recordId, premierPRCatType, payrollCatName, isUpdateLinkWagesCat, payrollExpln, mulFactor,
                                             fixedRate, wagesFlagOption, reduceBaseHours, deductCalType, deductPercent,
                                             deductAmount, deductAmountBase, fixedAmount, limitCalType, limitPercent,
                                             limitAmount, limitAmountBase,
                                             calculationBasicCategoryId, calculationBasisPayrollCategoryType,
                                             limitPayrollCategoryId, limitPayrollCategoryType,
                                             collectGrossWages, reduceThresholdByLeaveAllowances, threshold,
                                             expenseAccountId, exclusionLimit, superContributionType, byteName, salWagesSortOrder);
                    // Runs after the insert, so the row is stored as 2 while calcTypemaps records
                    // 1; the later lookups tell the two detail wage kinds apart by this.
                    if (premierPRCatType == 2 && salWagesSortOrder == 0)
                        premierPRCatType = 1;

                    // Dictionary.Add throws on a repeated key, so each source REC_ID must appear
                    // only once in the rows.
                    calcTypemaps.Add(recordId, premierPRCatType);
                    limitTypemaps.Add(recordId, paytype);
                    // Rows of type 10 or 5 are expected to carry both a payable and an expense
                    // account, since .Value is taken on each for the published account map.
                    if (premierPRCatType == 10 || premierPRCatType == 5)
                        prCalculationPropertyIds.Add(recordId, new int[] { payrollExpln.Value, expenseAccountId.Value });

                    // Only entitlement rows fill taxcatSubList; each linked id is inserted through
                    // _linkedWagesCatTableAdapter, and the list is also kept in the helper map
                    // under the record id.
                    if (taxcatSubList.Count > 0)
                    {
                        foreach (var tsub in taxcatSubList)
                        {
                            _linkedWagesCatTableAdapter.Insert(recordId, tsub);
                        }
                        UpgradeVersionLegacyToV1Helper.PayrollCategoryLinkedCat.Add(recordId, taxcatSubList);
                    }
                    // Progress counts every row, including unknown types and tax rows deleted
                    // later.
                    ++recCount;

                    // update the step with progress
                    EventDetails.CurrentStepItemNumber = recCount;
                    // update the user form
                    UpgraderStatusChanged();
                }
            }

            // Deferred references are resolved now that every type is known. Example: deduction 20
            // names basis 25, a detail wage that comes later and is stored as 2. The loop had no
            // type for 25, so this sets CalculationBasisPayrollCategoryType on record 20 to
            // GetCalculationBasicPRType(3, 2), which is 0.
            if (extraCalculationPropertyIds.Any())
                UpdateCalculationBasicPRType(extraCalculationPropertyIds, calcTypemaps, true);
            if (extraLimitPayrollCategoryRecordIds.Any())
                UpdateCalculationBasicPRType(extraLimitPayrollCategoryRecordIds, calcTypemaps, false);

            // Published as copies of the local maps; the tax ids deleted in the loop are absent
            // from PRCategoryIdTypeMap.
            UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap = new Dictionary<int, int>(calcTypemaps);
            UpgradeVersionLegacyToV1Helper.PRSuperannuationExpenseOrExpensePayrollAcctMap = new Dictionary<int, int[]>(prCalculationPropertyIds);

            // Writes whichever default ids were found; a default that was not found leaves its
            // settings column unchanged.
            UpdatePRSettingTable(DestDbCeConnection, salWagesDefCatId, hourWagesDefCatId, grossWagesDefCatId, grossHourDefCatId, fedWagesDefCatId, fedHourDefCatId);

            // Read after the settings update; only the payment summary box branch uses it.
            var year = GetPayrollYear();

            // Second pass over the same list rows, now that calcTypemaps and limitTypemaps hold
            // every category. Each row is handled by at most one branch, chosen by its list type
            // and option.
            if (premSuperLstTable.Count > 0)
            {
                // Null when PayrollSettings has no rows, in which case the state tax branch is
                // skipped.
                var premStatId = GetActiveStateId();
                foreach (var premLst in premSuperLstTable)
                {
                    var premierPRCatTypeLst = premLst[0];
                    var premSubTypeLst = premLst[1];
                    var optionLst = premLst[2];
                    // State tax list: for each slot that is a known record id, the map row gets
                    // the active state id, the slot's paytype from limitTypemaps, and the slot id.
                    // Example: slot 40 is a deduction, so the row is (state, 1, 40).
                    if ((premStatId!=null) && (premierPRCatTypeLst == PAY_TAX_LIST_TYPE) && (optionLst == 1))
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            int? premSuperLstId = premLst[j + 3];

                            if (premSuperLstId != null)
                                if (limitTypemaps.ContainsKey(premSuperLstId.Value))
                                {
                                    stateTaxCatId = limitTypemaps[premSuperLstId.Value];
                                    _stateTaxPRCatAdapter.Insert(premStatId.Value, stateTaxCatId.Value, premSuperLstId.Value);
                                }
                        }
                    }
                    else if ((premierPRCatTypeLst == PR_LEXM_TYPE) && (optionLst == 24))
                    {
                        // Exemption list: skipped entirely when the subject id is not a known
                        // category.
                        if (calcTypemaps.ContainsKey(premSubTypeLst))
                        {
                            for (int j = 0; j < 20; j++)
                            {
                                int? premSuperLstId = premLst[j + 3];

                                // Follows the tax chain, so a slot naming a deleted tax row
                                // resolves to the surviving one, for example 10 to 12 to 15.
                                while (prCalculationBasisPremId.ContainsKey(premSuperLstId.Value))
                                {
                                    premSuperLstId = prCalculationBasisPremId[premSuperLstId.Value];
                                }

                                if (premSuperLstId != null)
                                {
                                    if (calcTypemaps.ContainsKey(premSuperLstId.Value))
                                    {
                                        int premSuperLstType = 0;
                                        // The exempt type depends on the subject's mapped type.
                                        // For wages of type 1 or 2 it is 0 when the slot is the
                                        // tax category (type 7) and 1 for anything else; every
                                        // other subject type gives 0.
                                        switch (calcTypemaps[premSubTypeLst])
                                        {
                                            case 1:
                                            case 2:
                                                premSuperLstType = ((calcTypemaps[premSuperLstId.Value] == 7) ? 0 : 1);
                                                break;

                                            case 8:
                                            case 9:
                                            case 10:
                                                premSuperLstType = 0;
                                                break;

                                            case 4:
                                                premSuperLstType = 0;
                                                break;
                                            
                                            case 3:
                                                premSuperLstType = 0;
                                                break;

                                            case 5:
                                                premSuperLstType = 0;
                                                break;
                                        }
                                        _exemptPRCatMapAdapter.Insert(premSubTypeLst, premSuperLstId.Value, premSuperLstType);
                                    }
                                }
                            }
                        }
                    }
                    else if ((premierPRCatTypeLst >= PR_Box_0_Type) && (premierPRCatTypeLst <= PR_Box_31_Type)
                              && (optionLst == 23))
                    {
                        // Box lists: nothing is written when the subject is not a known category
                        // or the payroll year is before 2010.
                        if (calcTypemaps.ContainsKey(premSubTypeLst))
                        {
                            if (year >= 2010)
                            {
                                // Box ids count from 1: list type 78 gives 1 and 109 gives 32.
                                var boxId = (premierPRCatTypeLst - PR_Box_0_Type) + 1;
                                // In 2013 with isCDEPMissing, ids from 27 upward move one place,
                                // so list type 104 gives 27 and is stored as 28.
                                if (year == 2013 && isCDEPMissing && boxId >= 27) boxId++; // Boxes after CDEP didn't align in 2013 so upgrade properly
                                for (int j = 0; j < 20; j++)
                                {
                                    int? premSuperLstId = premLst[j + 3];
                                    if (premSuperLstId != null)
                                    {
                                        if (calcTypemaps.ContainsKey(premSuperLstId.Value))
                                        {
                                            int reportType = 0;
                                            // The report type comes from the slot's mapped type:
                                            // 1→0, 2→1, 6 and 9→2, 3→3, 4→4, 5→5, 7→6, 11→7, 8→8,
                                            // 10→0. Unlisted types, such as a raw 38 or 205, stay
                                            // 0.
                                            switch (calcTypemaps[premSuperLstId.Value])
                                            {
                                                case 1:
                                                    reportType = 0;
                                                    break;
                                                
                                                case 2:
                                                    reportType = 1;
                                                    break;
                                                
                                                case 3:
                                                    reportType = 3;
                                                    break;
                                                
                                                case 4:
                                                    reportType = 4;
                                                    break;
                                                
                                                case 5:
                                                    reportType = 5;
                                                    break;

                                                case 6:
                                                    reportType = 2;
                                                    break;

                                                case 7:
                                                    reportType = 6;
                                                    break;

                                                case 8:
                                                    reportType = 8;
                                                    break;

                                                case 11:
                                                    reportType = 7;
                                                    break;

                                                case 9:
                                                    reportType = 2;
                                                    break;

                                                case 10:
                                                    reportType = 0;
                                                    break;
                                            }
                                            InsertReportablePaymentSummaryFieldPayrollCategoryMap(boxId,premSuperLstId.Value, reportType);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if ((premierPRCatTypeLst == PR_LINKED_SUPER_CATEGORIES_TYPE) && (optionLst == 1))
                    {
                        // Linked super list: every known slot, with no subject check, maps to
                        // field 33 with type 8→1, 9→2, and 10 or anything else→0.
                        for (int j = 0; j < 20; j++)
                        {
                            int? premSuperLstId = premLst[j + 3];
                            if (premSuperLstId != null)
                            {
                                if (calcTypemaps.ContainsKey(premSuperLstId.Value))
                                {
                                    int reportType = 0;
                                    switch (calcTypemaps[premSuperLstId.Value])
                                    {
                                        case 8:
                                            reportType = 1;
                                            break;
                                        
                                        case 9:
                                            reportType = 2;
                                            break;
                                        
                                        case 10:
                                            reportType = 0;
                                            break;
                                    }
                                    InsertReportablePaymentSummaryFieldPayrollCategoryMap(33, premSuperLstId.Value, reportType);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Patches the deferred references after the loop. CalcMap pairs a referring record with
        /// the category it names. Both are looked up in CalcTypeMap, the type is computed with the
        /// basis or limit table as isCalcBasic selects, and the referring row is updated in place.
        /// Both ids must be in CalcTypeMap, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void UpdateCalculationBasicPRType(Dictionary<int, int> CalcMap, Dictionary<int, int> CalcTypeMap, bool isCalcBasic)
        {
            foreach (var entry in CalcMap)
            {
                var premierPRCatType = CalcTypeMap[entry.Key];
                var premierPRCatBasicType = CalcTypeMap[entry.Value];
                var calcPayRollCatType = isCalcBasic ? GetCalculationBasicPRType(premierPRCatType, premierPRCatBasicType) : GetLimitPayrollCategoryType(premierPRCatType, premierPRCatBasicType);
                UpdateCalculationBasisPayrollCategoryType(DestDbCeConnection, entry.Key, calcPayRollCatType, isCalcBasic);
            }
        }

        /// <summary>
        /// Maps the referring row's type (itype) and the referenced category's mapped type
        /// (basicType) to a calculation basis type. Deductions know 1, 2 and 6; employer expense
        /// and super know 1, 2, 3, 6, 8 and 9; entitlements know 1, 2 and 11. Any other pair
        /// returns 0. Examples: (5, 9) gives 5, (4, 11) gives 1, (3, 3) gives 0.
        /// </summary>
        private static int GetCalculationBasicPRType(int itype, int basicType)
        {
            var calcPayType = 0;
            // Deduction Category
            if (3 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        calcPayType = 0;
                        break;

                    case 1:
                        calcPayType = 0;
                        break;

                    case 6:
                        calcPayType = 2;
                        break;
                }
            }

            // Employer Expense Category
            if (5 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        calcPayType = 0;
                        break;

                    case 1:
                        calcPayType = 0;
                        break;

                    case 6:
                        calcPayType = 2;
                        break;

                    case 3:
                        calcPayType = 3;
                        break;

                    case 8:
                        calcPayType = 4;
                        break;

                    case 9:
                        calcPayType = 5;
                        break;
                }
            }

            // Entitlement Category
            if (4 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        calcPayType = 0;
                        break;

                    case 1:
                        calcPayType = 0;
                        break;

                    case 11:
                        calcPayType = 1;
                        break;
                }
            }

            // Superannuation Category
            if (9 == itype || 8 == itype || 10 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        calcPayType = 0;
                        break;

                    case 1:
                        calcPayType = 0;
                        break;

                    case 6:
                        calcPayType = 2;
                        break;

                    case 3:
                        calcPayType = 3;
                        break;

                    case 8:
                        calcPayType = 4;
                        break;

                    case 9:
                        calcPayType = 5;
                        break;
                }
            }
            return calcPayType;
        }

        /// <summary>
        /// Uses the same tables as GetCalculationBasicPRType for types 3, 5, 8, 9 and 10, but has
        /// no entitlement branch, so itype 4 always returns 0. Example: (10, 8) gives 4.
        /// </summary>
        private static int GetLimitPayrollCategoryType(int itype, int basicType)
        {
            var limitPayType = 0;
            // Deduction Category
            if (3 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        limitPayType = 0;
                        break;

                    case 1:
                        limitPayType = 0;
                        break;

                    case 6:
                        limitPayType = 2;
                        break;
                }
            }

            // Employer Expense Category
            if (5 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        limitPayType = 0;
                        break;

                    case 1:
                        limitPayType = 0;
                        break;

                    case 6:
                        limitPayType = 2;
                        break;

                    case 3:
                        limitPayType = 3;
                        break;

                    case 8:
                        limitPayType = 4;
                        break;

                    case 9:
                        limitPayType = 5;
                        break;
                }
            }
            
            // Superannuation Category
            if (9 == itype || 8 == itype || 10 == itype)
            {
                switch (basicType)
                {
                    case 2:
                        limitPayType = 0;
                        break;

                    case 1:
                        limitPayType = 0;
                        break;
                    
                    case 6:
                        limitPayType = 2;
                        break;

                    case 3:
                        limitPayType = 3;
                        break;
                        
                    case 9:
                        limitPayType = 5;
                        break;

                    case 8:
                        limitPayType = 4;
                        break;
                }
            }
            return limitPayType;
        }

        /// <summary>
        /// Sets either CalculationBasisPayrollCategoryType or LimitPayrollCategoryType on one row.
        /// Both numbers are ints formatted into the statement: for example, true, 0 and 20 give
        /// UPDATE PayrollCategory SET CalculationBasisPayrollCategoryType=0 WHERE RecordID=20.
        /// </summary>
        private static void UpdateCalculationBasisPayrollCategoryType(SqlCeConnection connectin, int recordId, int calcType, bool isCalculationBasic)
        {
            var fieldName = isCalculationBasic ? "CalculationBasisPayrollCategoryType" : "LimitPayrollCategoryType";
            using (var sqlDataAdapter = new SqlCeDataAdapter())
            using (var myUpdateCommand = new SqlCeCommand())
            {
                // The adapter only holds the command, which is run directly on the connection with
                // ExecuteNonQuery.
                sqlDataAdapter.UpdateCommand = myUpdateCommand;
                sqlDataAdapter.UpdateCommand.CommandText = string.Format("UPDATE PayrollCategory SET {0}={1} WHERE RecordID={2}", fieldName, calcType, recordId);
                sqlDataAdapter.UpdateCommand.Connection = connectin;
                sqlDataAdapter.UpdateCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the category row. It is used to drop superseded tax categories.
        /// </summary>
        private static void DeleteRow(SqlCeConnection connectin, int recordId)
        {
            using (SqlCeDataAdapter sqlDataAdapter = new SqlCeDataAdapter())
            using (SqlCeCommand myUpdateCommand = new SqlCeCommand())
            {
                sqlDataAdapter.UpdateCommand = myUpdateCommand;
                // Run directly on the connection; the adapter only holds the command.
                sqlDataAdapter.UpdateCommand.CommandText = string.Format("DELETE PayrollCategory WHERE RecordID={0}", recordId);
                sqlDataAdapter.UpdateCommand.Connection = connectin;
                sqlDataAdapter.UpdateCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds one UPDATE from the default ids that have values and runs it with no WHERE
        /// clause, so every PayrollSettings row gets them. Example: salary 5 and gross wages 9 give
        /// UPDATE PayrollSettings SET DefaultSalaryWagesPayrollCategoryId=5,
        /// DefaultGrossWagesPayrollCategoryId=9.
        /// </summary>
        private static void UpdatePRSettingTable(SqlCeConnection connectin, int? salWagesId, int? hourWagesId, int? grossWagesId,
                                                 int? grossHourId, int? fedWagesId, int? fedHourId)
        {
            var sqlstr = "UPDATE PayrollSettings SET ";
            var fieldlst = new List<string>();
            if (salWagesId.HasValue)
            {
                fieldlst.Add(string.Format("{0}={1}", "DefaultSalaryWagesPayrollCategoryId", salWagesId.Value));
            }
            if (hourWagesId.HasValue)
            {
                fieldlst.Add(string.Format("{0}={1}", "DefaultHourlyWagesPayrollCategoryId", hourWagesId.Value));
            }

            if (grossWagesId.HasValue)
            {
                fieldlst.Add(string.Format("{0}={1}", "DefaultGrossWagesPayrollCategoryId", grossWagesId.Value));
            }

            if (grossHourId.HasValue)
            {
                fieldlst.Add(string.Format("{0}={1}", "DefaultGrossHoursPayrollCategoryId", grossHourId.Value));
            }

            if (fedWagesId.HasValue)
            {
                fieldlst.Add(string.Format("{0}={1}", "DefaultFederalWagesPayrollCategoryId", fedWagesId.Value));
            }

            if (fedHourId.HasValue)
            {
                fieldlst.Add(string.Format("{0}={1}", "DefaultFederalHoursPayrollCategoryId", fedHourId.Value));
            }
            // With no ids there is no SET list, so no statement runs.
            if (fieldlst.Count == 0)
                return;
            // Puts a comma before every item except the first.
            for (int i = 0; i < fieldlst.Count; i++)
            {
                if (i != 0)
                {
                    sqlstr += ", ";
                }
                sqlstr += fieldlst[i];
            }
            using (SqlCeDataAdapter sqlDataAdapter = new SqlCeDataAdapter())
            using (SqlCeCommand myUpdateCommand = new SqlCeCommand())
            {
                sqlDataAdapter.UpdateCommand = myUpdateCommand;
                sqlDataAdapter.UpdateCommand.CommandText = sqlstr;
                sqlDataAdapter.UpdateCommand.Connection = connectin;
                sqlDataAdapter.UpdateCommand.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Reads PayrollSettings through the adapter and takes ActiveStatePayrollTaxRecordId from
        /// its first row; the result is null when the table is null or has no rows.
        /// </summary>
        private int? GetActiveStateId()
        {
            int? premStatId = null;

            // The data table is disposed once the read is done.
            using (var payrollSettingsDataTable = _prSettingTableAdapter.GetData())
            {
                if (payrollSettingsDataTable != null)
                {
                    var payrollSettingsLoc = from rec in payrollSettingsDataTable
                                             select rec;
                    var payrollSettings = payrollSettingsLoc.FirstOrDefault();
                    if (payrollSettings != null)
                        premStatId = payrollSettings.ActiveStatePayrollTaxRecordId;
                }
            }
            return premStatId;
        }

        /// <summary>
        /// Returns the current payroll year from PayrollSettings, falling back to the helper's
        /// fiscal year when the query returns null.
        /// </summary>
        private int GetPayrollYear()
        {
            // Get set the pay period
            var obj = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, "SELECT CurrentYear FROM PayrollSettings");
            if (obj != null)
            {
                return Convert.ToInt32(obj);
            }
            return UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
        }

        /// <summary>
        /// Inserts one payment summary field map row and returns the identity read afterwards on
        /// the same connection.
        /// </summary>
        private int InsertReportablePaymentSummaryFieldPayrollCategoryMap(int repPaymentSummaryFieldId, int prCategoryId, int prCategoryType)
        {
            _repPsfprCategoryMapTable.Insert(repPaymentSummaryFieldId, prCategoryId, prCategoryType);

            return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Base cleanup runs first; the six adapters are then released, but only on an explicit
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _prCatTableAdapter.Dispose();
                _linkedWagesCatTableAdapter.Dispose();
                _stateTaxPRCatAdapter.Dispose();

                _prSettingTableAdapter.Dispose();
                _exemptPRCatMapAdapter.Dispose();
                _repPsfprCategoryMapTable.Dispose();
            }
        }

        #endregion
    }
}
