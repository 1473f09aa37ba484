/*
 * Copies legacy category history rows into the CategoryRegister table of the destination SQL CE
 * database, one row per month for each source row. Migrate walks the source rows and keeps only
 * record type 131. It wraps each kept row in V19CategoryHistRecord and finds the account's type
 * through the _accountTypeMapping cache. It then writes an optional pre-balance row plus twelve
 * monthly rows through InsertArlCategoryRegisterRecord. That method fills only the column pair for
 * the account type, range-checks non-zero values against the map from
 * CreateDecimalColumnPrecisionAndScaleMapping, and skips all-zero rows. If any source row
 * migrated, a company property stores the history cut-off date.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class CategoryRegisterTableMigrateStep : MigrateStep
    {
        #region Members

        /// <summary>
        /// Only source rows whose REC_TYPE equals this value are migrated; all other rows are
        /// skipped and do not count toward progress.
        /// </summary>
        private const short CategoryHistoryRecordType = 131;
        /// <summary>
        /// Table whose decimal columns are checked for precision and scale, and the prefix of every
        /// key in the column map, such as CategoryRegister-Cost.
        /// </summary>
        private const string CategoryRegisterTableName = "CategoryRegister";

        // Decimal columns
        private const string CostColumnName = "Cost";
        /// <summary>
        /// Each plain column holds a monthly amount; its 13Period partner is non-zero only on the
        /// final month of the migrated year, as set in Migrate.
        /// </summary>
        private const string Cost13PeriodColumnName = "Cost13Period";
        private const string ExpenseColumnName = "Expense";
        private const string Expense13PeriodColumnName = "Expense13Period";
        private const string IncomeColumnName = "Income";
        private const string Income13PeriodColumnName = "Income13Period";
        private const string AssetColumnName = "Asset";
        private const string Asset13PeriodColumnName = "Asset13Period";
        private const string LiabilityColumnName = "Liability";
        private const string Liability13PeriodColumnName = "Liability13Period";
        private const string EquityColumnName = "Equity";
        private const string Equity13PeriodColumnName = "Equity13Period";

        private readonly ISuperFile _superFile;

        /// <summary>
        /// A mapping between Account Id and Account Type.
        /// The key is the Account ID, while the value is the Account Type.
        /// This is an optimisation so that we don't need to perform this lookup whenever we migrate a category register record.
        /// </summary>
        private readonly Dictionary<int, AccountType> _accountTypeMapping = new Dictionary<int, AccountType>();

        #endregion

        /// <summary>
        /// Hands the table accessor, repository details and step number to the base step and sets
        /// the description carried in EventDetails for progress reporting.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability",
                         "CA1506:AvoidExcessiveClassCoupling",
                         Justification = "This is a re-implementation of an existing class.")]
        public CategoryRegisterTableMigrateStep(
            PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superfile)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Category History";
            _superFile = superfile;
        }

        /// <summary>
        /// Runs once over all source rows. For a supported account it writes the pre-balance, then
        /// the twelve monthly balances from row 0 of TotalBalance, with TotalBalance[0, 12] as the
        /// 13th-period amount of the last month. Unsupported account types are only logged, so the
        /// loop goes on. A range failure inside InsertArlCategoryRegisterRecord throws out of
        /// Migrate and ends the loop at that row.
        /// </summary>
        protected override void Migrate()
        {
            // recordCounter counts every record-type-131 row for progress. historyMigratedTo
            // counts only rows with a supported account type and decides whether the cut-off date
            // is written.
            var recordCounter = 0;
            var historyMigratedTo = 0;

            // These two values drive every year and month written below: with currentYear Y, the
            // pre-balance goes to year Y - 2 and the twelve monthly rows cover the fiscal year
            // ending in lastFiscalMonth of Y - 1.
            var currentYear = UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
            var lastFiscalMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;

            // Built once before the loop, so each range check in InsertArlCategoryRegisterRecord
            // only needs a dictionary lookup for the key under which a column's precision and
            // scale were registered.
            Dictionary<string, string> tableColumnMap = CreateDecimalColumnPrecisionAndScaleMapping(GetDecimalColumnList());

            foreach (var rowData in PrmTableAccessor.DataRows)
            {
                // The cast unboxes REC_TYPE as a short, so a value stored as any other type throws
                // InvalidCastException.
                if ((short)rowData[REC_TYPE] != CategoryHistoryRecordType)
                {
                    continue;
                }

                var sourceRow = new V19CategoryHistRecord(rowData);
                // The type lookup goes through the per-account cache, so many source rows for one
                // account cost a single Account query.
                var accountId = GetArlAccount(sourceRow.AccountPtr);
                AccountType accountType = GetArlAccountType(accountId);

                // Only the eight types accepted by CanMigrateAccountType are written, and Unknown
                // falls to the warning branch. Inside, a non-zero pre-balance lands in
                // lastFiscalMonth of currentYear - 2, the month just before the first monthly row;
                // a zero pre-balance writes nothing.
                if (CanMigrateAccountType(accountType))
                {
                    // pre-balance is added all up to the month end of the migration year - for example, if user says that migration is being done from FY2014, then this Open Balance should be migrated for CY2013
                    if (sourceRow.PreBalance != 0)
                    {
                        // first month of migration year - 1 - for example, if user says that migration is being done from FY2014, then this Open Balance should be migrated for CY2013
                        InsertArlCategoryRegisterRecord(tableColumnMap, sourceRow.JobPtr, accountId,
                                                        currentYear - 2, lastFiscalMonth, accountType,
                                                        sourceRow.PreBalance);
                    }

                    // last month of migration year - 1 - for example, if user says that migration is being done from FY2014, then this value would be the total balance for CY2013
                    var yearToMigrate = currentYear - 1;
                    // Index 12 is the thirteenth entry of row 0; it is written only as the
                    // 13th-period amount of the final month in the loop below.
                    var last12MonthBalance = sourceRow.TotalBalance[0, 12];

                    // 12 months data - this assumes the following
                    // 1. 13th Period balance always start at the end of the FY, for example if last fiscal month is Jul, then the 13th Period will be the last day of Jul
                    // 2. Every Historical total balance row contain 13 data row of the last FY, with the 13th Period as the last row
                    for (var historyIndex = 0; historyIndex < 12; historyIndex++)
                    {
                        // Trace with lastFiscalMonth 6: historyIndex 0 gives (6 % 12) + 1 = 7,
                        // index 5 gives 12, index 6 gives (12 % 12) + 1 = 1 and index 11 gives 6.
                        // The months therefore run 7 through 12, then 1 through 6, ending on the
                        // last fiscal month. With lastFiscalMonth 12 they run 1 through 12.
                        var monthToMigrate = ((lastFiscalMonth + historyIndex) % 12) + 1;
                        // Months after lastFiscalMonth belong to the previous calendar year: with
                        // lastFiscalMonth 6 and yearToMigrate Y, months 7 to 12 go to Y - 1 and
                        // months 1 to 6 go to Y. With lastFiscalMonth 12 no month exceeds it, so
                        // all twelve use Y.
                        var yearOfMonth = monthToMigrate > lastFiscalMonth ? yearToMigrate - 1 : yearToMigrate;
                        // Only historyIndex 11, the last fiscal month, carries the 13th-period
                        // amount; the other eleven calls pass 0 for it.
                        var last13PeriodBalance = historyIndex == 11 ? last12MonthBalance : 0;
                        // Months whose amounts are all zero are dropped inside
                        // InsertArlCategoryRegisterRecord, so one source row can yield fewer than
                        // twelve register rows.
                        InsertArlCategoryRegisterRecord(tableColumnMap, sourceRow.JobPtr, accountId, yearOfMonth,
                                                        monthToMigrate, accountType,
                                                        sourceRow.TotalBalance[0, historyIndex], last13PeriodBalance);
                    }

                    // Only tested for being above zero after the loop.
                    historyMigratedTo++;
                }
                else
                {
                    // A warning rather than an exception, so one unsupported account does not stop
                    // the step. The type printed is Unknown when AcctType was missing, DBNull or
                    // not a defined enum value.
                    UpgradeLogging.WarningList.Add(
                        string.Format("AccountId: {0} - AccountType is not supported for migration: {1}",
                                      accountId,
                                      accountType));
                }

                // Update for progress bar
                recordCounter++;
                // Set after both branches, so rows with unsupported accounts still advance the
                // progress count.
                EventDetails.CurrentStepItemNumber = recordCounter;
                UpgraderStatusChanged();
            }

            // With no supported rows, no property row is inserted. The date starts from the 1st of
            // lastFiscalMonth in currentYear - 1, the month of the last monthly row written, and
            // goes through GetMonthEnd(true).
            if (historyMigratedTo > 0)
            {
                // insert the cut off date for Categories
                SetHistoryCutOffDateProperty(new DateTime(currentYear - 1, lastFiscalMonth, 1).GetMonthEnd(true));
            }
        }

        /// <summary>
        /// Lists all twelve decimal columns of CategoryRegister, each plain column followed by its
        /// 13Period partner. The names must be unique because
        /// CreateDecimalColumnPrecisionAndScaleMapping adds each one as a dictionary key.
        /// </summary>
        private static IEnumerable<string> GetDecimalColumnList()
        {
            return new[]
            {
                CostColumnName, Cost13PeriodColumnName, ExpenseColumnName, Expense13PeriodColumnName,
                IncomeColumnName, Income13PeriodColumnName, AssetColumnName, Asset13PeriodColumnName,
                LiabilityColumnName, Liability13PeriodColumnName, EquityColumnName, Equity13PeriodColumnName
            };
        }

        /// <summary>
        /// True for Cost, Income, OtherIncome, Asset, Liability, Equity, Expense and OtherExpense,
        /// each of which has a case in InsertArlCategoryRegisterRecord. Any other value, including
        /// Unknown, returns false.
        /// </summary>
        private static bool CanMigrateAccountType(AccountType accountType)
        {
            if (accountType == AccountType.Cost ||
                accountType == AccountType.Income || accountType == AccountType.OtherIncome ||
                accountType == AccountType.Asset ||
                accountType == AccountType.Liability || accountType == AccountType.Equity ||
                accountType == AccountType.Expense || accountType == AccountType.OtherExpense)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the shared UpgradeLogging.DecimalColumnPrecScaleMap first. It then asks
        /// UpgradeLogging for each column's precision and scale in CategoryRegister on the
        /// destination connection. The returned map gives the key later passed to
        /// ValidateDecimalRange, so Cost maps to CategoryRegister-Cost. A repeated column name
        /// would make Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, string> CreateDecimalColumnPrecisionAndScaleMapping(
            IEnumerable<string> columnNames)
        {
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
            var result = new Dictionary<string, string>();

            foreach (var column in columnNames)
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, CategoryRegisterTableName, column);
                result.Add(column, CategoryRegisterTableName + "-" + column);
            }

            return result;
        }

        /// <summary>
        /// Queries AcctType once per account id and caches the answer, failures included. A missing
        /// row, DBNull, or a number that is not a defined AccountType is stored as Unknown, so
        /// later calls for that id return Unknown without another query.
        /// </summary>
        private AccountType GetArlAccountType(int accountId)
        {
            if (!_accountTypeMapping.ContainsKey(accountId))
            {
                object result = HuxleySQLAccess.ExecuteScalar(
                    DestDbCeConnection,
                    string.Format("SELECT [AcctType] FROM [Account] WHERE [RecordID] = {0};", accountId));

                // Convert.ToInt32 accepts whatever numeric type the provider returns for the
                // AcctType column.
                int? dbAccountType = result != null && result != DBNull.Value
                                         ? (int?)Convert.ToInt32(result)
                                         : null;

                // Enum.IsDefined guards the cast, because casting an undefined number to an enum
                // succeeds without error.
                if(dbAccountType.HasValue && Enum.IsDefined(typeof(AccountType), dbAccountType.Value))
                {
                    _accountTypeMapping.Add(accountId, (AccountType) dbAccountType.Value);
                }
                else
                {
                    _accountTypeMapping.Add(accountId, AccountType.Unknown);
                }
            }

            return _accountTypeMapping[accountId];
        }

        /// <summary>
        /// Writes at most one CategoryRegister row. All twelve amounts start at zero, and only the
        /// pair for the account type receives amount and amount13. A non-zero value outside its
        /// column's precision and scale adds a warning naming the category, column and period, then
        /// throws HuxleyUpgraderException, which propagates out of Migrate. An account type with no
        /// case leaves every amount zero, so nothing is inserted.
        /// </summary>
        private void InsertArlCategoryRegisterRecord(Dictionary<string, string> tableColumnMap, int categoryId,
                                                     int accountId, int year, int month, AccountType accountType,
                                                     decimal amount, decimal amount13 = 0)
        {
            decimal income = 0;
            decimal income13 = 0;

            decimal cost = 0;
            decimal cost13 = 0;

            decimal expense = 0;
            decimal expense13 = 0;

            decimal asset = 0;
            decimal asset13 = 0;

            decimal liability = 0;
            decimal liability13 = 0;

            decimal equity = 0;
            decimal equity13 = 0;

            // Expense and OtherExpense share the expense columns, and Income and OtherIncome share
            // the income columns.
            switch (accountType)
            {
                case AccountType.Cost:
                    cost = amount;
                    cost13 = amount13;

                    // Only non-zero values are validated. The warning is logged before the throw,
                    // so the log shows which category and month failed.
                    if (cost != 0 &&
                        !UpgradeLogging.ValidateDecimalRange(tableColumnMap[CostColumnName], cost))
                    {
                        UpgradeLogging.WarningList.Add(string.Format(
                            "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                            "cost", year, month));
                        throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                    }
                    if (cost13 != 0 &&
                        !UpgradeLogging.ValidateDecimalRange(tableColumnMap[Cost13PeriodColumnName], cost13))
                    {
                        UpgradeLogging.WarningList.Add(string.Format(
                            "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                            "cost13", year, month));
                        throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                    }

                    break;
                case AccountType.Expense:
                case AccountType.OtherExpense:
                    expense = amount;
                    expense13 = amount13;

                    if (expense != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[ExpenseColumnName], expense))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "expense", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }
                    if (expense13 != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[Expense13PeriodColumnName], expense13))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "expense13", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }

                    break;
                case AccountType.Income:
                case AccountType.OtherIncome:
                    income = amount;
                    income13 = amount13;

                    if (income != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[IncomeColumnName], income))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "income", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }
                    if (income13 != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[Income13PeriodColumnName], income13))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "income13", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }

                    break;
                case AccountType.Asset:
                    asset = amount;
                    asset13 = amount13;

                    if (asset != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[AssetColumnName], asset))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "asset", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }
                    if (asset13 != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[Asset13PeriodColumnName], asset13))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "asset13", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }

                    break;
                case AccountType.Liability:
                    liability = amount;
                    liability13 = amount13;

                    if (liability != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[LiabilityColumnName], liability))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "liability", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }
                    if (liability13 != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(
                            tableColumnMap[Liability13PeriodColumnName], liability13))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "liability13", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }

                    break;
                case AccountType.Equity:
                    equity = amount;
                    equity13 = amount13;

                    if (equity != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[EquityColumnName], equity))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "equity", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }
                    if (equity13 != 0)
                    {
                        if (!UpgradeLogging.ValidateDecimalRange(tableColumnMap[Equity13PeriodColumnName], equity13))
                        {
                            UpgradeLogging.WarningList.Add(string.Format(
                                "Category ID: {0} {1} is out of range for period {2}/{3}.", categoryId,
                                "equity13", year, month));
                            throw new HuxleyUpgraderException(ExceptionCodes.UpgradePrecisionScaleOutOfRange);
                        }
                    }

                    break;
            }

            // Rows whose twelve amounts are all zero are not inserted; for example, a zero
            // TotalBalance entry on any index but 11 produces no row.
            if (asset != 0 || asset13 != 0 || liability != 0 || liability13 != 0 ||
                equity != 0 || equity13 != 0 || income != 0 || income13 != 0 ||
                cost != 0 || cost13 != 0 || expense != 0 || expense13 != 0)
            {
                // Decimals are formatted with the invariant culture so the SQL always uses '.'
                // as the decimal separator.
                string insertCategoryRegisterRecord =
                    string.Format(CultureInfo.InvariantCulture,
                        "INSERT INTO [CategoryRegister] ([UID], [CategoryId], [AccountId], [Year], [Month], [Asset], [Asset13Period], [Liability], [Liability13Period], [Equity], [Equity13Period], [Income], [Income13Period], [Cost], [Cost13Period], [Expense], [Expense13Period], [LastModified]) \r\n" +
                        "                                VALUES (NEWID(), {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, GETDATE());",
                        categoryId, accountId, year, month, asset, asset13, liability, liability13, equity, equity13,
                        income, income13, cost, cost13, expense, expense13);

                // UID and LastModified are produced by NEWID() and GETDATE() inside the statement,
                // so this code supplies no values for them.
                HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, insertCategoryRegisterRecord);
            }
        }

        /// <summary>
        /// Inserts one company property row named V19CategoryHistoryCutOffDate carrying the given
        /// date in its nullable DateTime argument. The adapter uses the destination connection and
        /// is disposed right after the insert.
        /// </summary>
        private void SetHistoryCutOffDateProperty(DateTime historyCutOffDate)
        {
            using (var adapter = new DataSets.CompanyPropertyDataSetTableAdapters.CompanyPropertyTableAdapter
                                     {
                                         Connection = DestDbCeConnection
                                     })
            {
                const int WindowField = 5;
                adapter.Insert(WindowField, "V19CategoryHistoryCutOffDate", null, null, null, null, 
                               new DateTime?(historyCutOffDate), null);
            }
        }

        #region V19CategoryHistRecord

        /// <summary>
        /// Reads one legacy category history row by column name into typed properties. Each cast
        /// unboxes, so a column stored as a different type throws InvalidCastException.
        /// </summary>
        private sealed class V19CategoryHistRecord
        {
            public V19CategoryHistRecord(PrmDataRow sourceRow)
            {
                RecordId = (int)sourceRow["recordID"];
                OpenBalance = (decimal)sourceRow["openBalance"];
                PreBalance = (decimal)sourceRow["preBalance"];
                PostBalance = (decimal)sourceRow["postBalance"];
                CurrentBalance = (decimal)sourceRow["postBalance"];
                AccountPtr = (int)sourceRow["accountPtr"];
                JobPtr = (int)sourceRow["jobPtr"];
                // Fills a 2 x 13 grid from columns named totalBalance(i)(j), for example
                // TotalBalance[0, 12] from totalBalance(0)(12). Migrate reads only row 0.
                TotalBalance = new decimal[2, 13];

                for (var count1 = 0; count1 < TotalBalance.GetLength(0); count1++)
                {
                    for (var count2 = 0; count2 < TotalBalance.GetLength(1); count2++)
                    {
                        TotalBalance[count1, count2] = (decimal)sourceRow[string.Format("totalBalance({0})({1})", count1, count2)];
                    }
                }
            }

            public long RecordId { get; private set; }

            public decimal OpenBalance { get; private set; }

            public decimal PreBalance { get; private set; }

            public decimal[,] TotalBalance { get; private set; }

            public decimal PostBalance { get; private set; }

            public decimal CurrentBalance { get; private set; }

            public int AccountPtr { get; private set; }

            public int JobPtr { get; private set; }
        }

        #endregion
    }
}
