/*
 * Moves legacy account rows into the destination account, balance, banking, register and budget
 * tables. Migrate drops level-0 rows and makes two passes to collect currency exchange accounts,
 * foreign trade accounts and the two trade control accounts. It then caches decimal column limits
 * and calls InsertAccount, InsertBankingDetails and InsertActivitiesAndBudgets for each remaining
 * account, in that order. InsertAccount stores each account's opening balance in
 * _accountOpeningBalanceMap and the helper's AccountOpenBalance, and InsertActivitiesAndBudgets
 * reads and reduces them, so that order must hold. Under multi-currency, trade and exchange
 * accounts get no rows; their amounts are folded into the control accounts or into the accounts
 * pointing at them.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Step to migrate v16 accounting data to v1 accouning database upgrade.
    ///  Migration for the Account table requires a lot of supporting data, and hence it is implemented as 
    ///  a seperate step with all supporting queries placed here.
    ///  
    ///  Also the AccountBalance, AccountBudget, AccountRegister, BankingDetails and 
    ///  using appropriate TableAccessor methods.
    /// </summary>
    internal class AccountTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// AccountIndex values in the company default account table that mark current earnings rows
        /// (1) and retained earnings rows (2). Migrate turns each into a list of account record
        /// IDs.
        /// </summary>
        private const int CURRENT_EARNINGS_INDEX = 1;
        private const int RETAINED_EARNINGS_INDEX = 2;

        #region Account Style Database Field Headers

        /// <summary>
        /// Names of the legacy account row columns, used as keys into PrmDataRow. They must match
        /// the source layout exactly, including the bracketed name column.
        /// </summary>
        private const string UP_PTR = "upPtr";
        private const string LEVEL = "level";
        private const string IS_HEADER = "isHeader";
        private const string IS_CHECKING = "isChecking";

        private const string ALPA_FK = "caAlphaInfo";
        private const string FLAGS = "caf";
        private const string CURR_BAL = "currentBalance";
        private const string PRE_ACTIVITY = "preActivity";
        private const string BEGIN_BAL = "beginBalance";
        private const string OPEN_BAL_ADJ = "openBalance";
        private const string ACCT_NUM = "acctNum";
        private const string STMNT_DATE = "statementDate";
        private const string LAST_CHECK = "lastCheck";
        private const string ACCT_TYPE = "acctType";
        private const string ACCT_NAME = "acctName[32]";
        private const string CURRENCY_FK = "CurrencyRecordID";
        private const string CURR_EXCH_ACCT = "CurrExchAcctRecordID";
        private const string IS_INACTIVE = "isInactive";
        private const string TAXCODE_FK = "TaxCodeID";
        private const string SUB_ACCT_TYPE = "subAcctType";

        #endregion

        /// <summary>
        /// Destination column names. Each is a key in _tableColumnMap, and the mapped
        /// "Table-Column" name is what the range checks pass to
        /// UpgradeLogging.ValidateDecimalRange.
        /// </summary>
        private const string COLUMN_ACCT_CONVERSION_OPENING_BALANCE = "ConversionOpeningBalance";
        private const string COLUMN_ACCT_CONVERSION_OPENING_BALANCE_FOREIGN = "ConversionOpeningBalanceForeign";
        private const string COLUMN_ACCT_CURRENT_BALANCE = "CurrentBalance";
        private const string COLUMN_ACCT_CURRENT_BALANCE_FOREIGN = "CurrentBalanceForeign";
        private const string COLUMN_ACCT_PRE_ACTIVITY = "PreActivity";
        private const string COLUMN_ACCT_PRE_ACTIVITY_FOREIGN = "PreActivityForeign";
        /// <summary>
        /// Period1 to Period13 are AccountBudget columns. InsertActivitiesAndBudgets picks one by
        /// month index j from the array built in Migrate, so the order in that array matters.
        /// </summary>
        private const string COLUMN_PERIOD1 = "Period1";
        private const string COLUMN_PERIOD2 = "Period2";
        private const string COLUMN_PERIOD3 = "Period3";
        private const string COLUMN_PERIOD4 = "Period4";
        private const string COLUMN_PERIOD5 = "Period5";
        private const string COLUMN_PERIOD6 = "Period6";
        private const string COLUMN_PERIOD7 = "Period7";
        private const string COLUMN_PERIOD8 = "Period8";
        private const string COLUMN_PERIOD9 = "Period9";
        private const string COLUMN_PERIOD10 = "Period10";
        private const string COLUMN_PERIOD11 = "Period11";
        private const string COLUMN_PERIOD12 = "Period12";
        private const string COLUMN_PERIOD13 = "Period13";
        /// <summary>
        /// AccountRegister columns whose limits are checked before every register insert.
        /// </summary>
        private const string COLUMN_ACTIVITY = "Activity";
        private const string COLUMN_ADJUSTMENT = "Adjustment";
        private const string COLUMN_ACTIVITY13_PERIOD = "Activity13Period";
        private const string COLUMN_ADJUSTMENT13_PERIOD = "Adjustment13Period";

        // to hold the Acounts.RecordID
        private static Dictionary<int, PrmDataRow> _currencyExchangeAccountDataMap;

        /// <summary>
        /// Legacy rows of the foreign trade debtor and creditor accounts, keyed by record ID.
        /// Migrate fills it during its second pass, and GetBalancesFromTradeAccounts and
        /// GetNetActivityFromTradeAccounts read it when the control accounts are processed.
        /// </summary>
        private static Dictionary<int, PrmDataRow> _foreignTradeCreditorsDebtorsAccountDataMap;

        /// <summary>
        /// Maps each destination column name to "Table-Column", e.g. "Period3" to
        /// "AccountBudget-Period3". Add throws if a name repeats, so Migrate creates a new map
        /// before filling it.
        /// </summary>
        private static Dictionary<string, string> _tableColumnMap;
        
        /// <summary>
        /// Set in Migrate from the account adapter's first table mapping. It is used for the
        /// identity-insert switch and for the column limit lookups.
        /// </summary>
        private string _accountTableName;
        /// <summary>
        /// Adapters for the destination tables. The constructor binds each one to the same
        /// destination connection, and Dispose releases them.
        /// </summary>
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountDataSetTableAdapters.AccountTableAdapter _accountsTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBalanceDataSetTableAdapters.AccountBalanceTableAdapter _accountBalanceTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBalanceForeignDataSetTableAdapters.AccountBalanceForeignTableAdapter _accountBalanceForeignTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountActivityDataSetTableAdapters.AccountActivityTableAdapter _accountActivitiesTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBudgetDataSetTableAdapters.AccountBudgetTableAdapter _accountBudgetsTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountBankDetailDataSetTableAdapters.AccountBankDetailTableAdapter _accountBankDetailTableAdaptor;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.BankingDetailsDataSetTableAdapters.BankingDetailsTableAdapter _bankingDetailsTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyDefaultAccountDataSetTableAdapters.CompanyDefaultAccountTableAdapter _companyDefaultAccountTableAdapter;
        private readonly VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountRegisterDataSetTableAdapters.AccountRegisterTableAdapter _acctRegisterTableAdapter;

        /// <summary>
        /// Opening balance of each inserted account, after the retained earnings adjustment.
        /// InsertAccount writes it at its end, and InsertActivitiesAndBudgets reads it as the
        /// amount to normalise out of monthly activity.
        /// </summary>
        private static Dictionary<int, decimal> _accountOpeningBalanceMap;

        /// <summary>
        /// Conversion date copied from the helper at the start of Migrate. When it has no value,
        /// the conversion block in InsertAccount and all of InsertActivitiesAndBudgets are skipped.
        /// </summary>
        private DateTime? _premierConversionDate;

        /// <summary>
        /// Record IDs of the current-year and retained earnings default accounts. They are reset to
        /// 0 and reloaded on every InsertAccount call, and they stay 0 when the setting is missing
        /// or null. InsertActivitiesAndBudgets compares account IDs against them.
        /// </summary>
        private int? _currentYearEarningsAccount;
        private int? _retainedEarningsAccount;

        /// <summary>
        /// One year after the conversion activity date computed in InsertAccount.
        /// InsertActivitiesAndBudgets uses it as the lower bound of the window in which expense
        /// activity reduces the opening balance adjustment.
        /// </summary>
        private DateTime _preActivityDate;

        /// <summary>
        /// Builds the legacy column name for year pass i and month j, e.g. (1, 3) gives
        /// "netActivity(1)(3)". A j of 12 addresses the 13th period column.
        /// </summary>
        private readonly Func<int, int, string> NET_ACTIVITY = (i, j) => string.Format("netActivity({0})({1})", i, j);


        /// <summary>
        /// Initialise the adapters.
        /// </summary>
        /// <param name="tableAccessor"></param>
        /// <param name="repositoryDetails"></param>
        /// <param name="stepNumber"></param>
        public AccountTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // Every adapter shares DestDbCeConnection, so all inserts in this step go through one
            // destination connection.
            _accountsTableAdapter = new DataSets.AccountDataSetTableAdapters.AccountTableAdapter {Connection = DestDbCeConnection};
            _accountBalanceTableAdapter = new DataSets.AccountBalanceDataSetTableAdapters.AccountBalanceTableAdapter { Connection = DestDbCeConnection };
            _accountBalanceForeignTableAdapter = new DataSets.AccountBalanceForeignDataSetTableAdapters.AccountBalanceForeignTableAdapter { Connection = DestDbCeConnection };
            _accountActivitiesTableAdapter = new DataSets.AccountActivityDataSetTableAdapters.AccountActivityTableAdapter {Connection = DestDbCeConnection};
            _accountBudgetsTableAdapter = new DataSets.AccountBudgetDataSetTableAdapters.AccountBudgetTableAdapter { Connection = DestDbCeConnection };
            _accountBankDetailTableAdaptor = new DataSets.AccountBankDetailDataSetTableAdapters.AccountBankDetailTableAdapter {Connection = DestDbCeConnection};
            _bankingDetailsTableAdapter = new DataSets.BankingDetailsDataSetTableAdapters.BankingDetailsTableAdapter {Connection = DestDbCeConnection};
            _companyDefaultAccountTableAdapter = new DataSets.CompanyDefaultAccountDataSetTableAdapters.CompanyDefaultAccountTableAdapter {Connection = DestDbCeConnection};
            _acctRegisterTableAdapter = new DataSets.AccountRegisterDataSetTableAdapters.AccountRegisterTableAdapter { Connection = DestDbCeConnection };
            // Text that the progress events report for this step.
            EventDetails.StepDescription = "Account Table";
            // The foreign trade account map is created here; the other static maps are created at
            // the start of Migrate.
            _foreignTradeCreditorsDebtorsAccountDataMap = new Dictionary<int, PrmDataRow>();
        }

        /// <summary>
        /// Migrate the data from v16 database to v1 Accounting database schema.
        /// </summary>
        protected override void Migrate()
        {
            // Progress counter. The insert loop raises it once per account and reports it through
            // UpgraderStatusChanged.
            EventDetails.CurrentStepItemNumber = 0;
            // The static maps are recreated so that a run starts empty. The helper's 13-period
            // amounts and opening balances are reset as well, because later code adds to them with
            // Add, which throws on a repeated key.
            _currencyExchangeAccountDataMap = new Dictionary<int, PrmDataRow>();
            _tableColumnMap = new Dictionary<string, string>();
            _accountOpeningBalanceMap = new Dictionary<int, decimal>();
            UpgradeVersionLegacyToV1Helper.Account13PeriodAmount = new Dictionary<string, decimal>();
            UpgradeVersionLegacyToV1Helper.AccountOpenBalance = new Dictionary<int, decimal>();
            // Read once, so every account in this run uses the same conversion date.
            _premierConversionDate = UpgradeVersionLegacyToV1Helper.PremierConversionDate;
            _preActivityDate = new DateTime();
            
            // The company default account rows are loaded once and disposed when the using block
            // ends.
            using (var companyDefaultAccountDataTable = _companyDefaultAccountTableAdapter.GetData())
            {
                 // Only create a list of unhidden  accounts
                List<PrmDataRow> accountsByRecID = FilterOutHiddenAccounts(PrmTableAccessor).ToList();
                // Collects the account record IDs of the current earnings (index 1) and retained
                // earnings (index 2) default rows, skipping rows without an account ID.
                // InsertAccount uses them to set the reporting-basis and locked flags.
                List<int> currentEarningsAcctIDs = companyDefaultAccountDataTable.Where(defAcctsRec => !defAcctsRec.IsAccountRecordIDNull() && defAcctsRec.AccountIndex == CURRENT_EARNINGS_INDEX).Select(defAcctsRec => defAcctsRec.AccountRecordID).ToList();
                List<int> retainedEarningsAcctIDs = companyDefaultAccountDataTable.Where(defAcctsRec => !defAcctsRec.IsAccountRecordIDNull() && defAcctsRec.AccountIndex == RETAINED_EARNINGS_INDEX).Select(defAcctsRec => defAcctsRec.AccountRecordID).ToList();

                // The fiscal year and last fiscal month are read once and passed to every
                // InsertActivitiesAndBudgets call.
                var premierFiscalYear = UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
                var premierFiscalMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;
                // Both start as empty infos, so the skip log has a value to print even when no
                // trade control account is found.
                PrmAccountInfo tdAccount = new PrmAccountInfo();
                PrmAccountInfo tcAccount = new PrmAccountInfo();

                // First pass: for every account that points at a currency exchange account, the
                // target ID is registered in the list. The map stores the pointing account's
                // summary under that target ID.
                foreach (var account in accountsByRecID)
                {
                    int? currExchAcctRecordID = (int?)account[CURR_EXCH_ACCT];

                    // Null, zero and negative pointers are ignored. The Contains check stops a
                    // second account pointing at the same exchange account from adding a duplicate
                    // key, so the map keeps the first pointer found.
                    if (currExchAcctRecordID != null && 0 < currExchAcctRecordID && !UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains((int)currExchAcctRecordID))
                    {
                        UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Add((int)currExchAcctRecordID);
                        UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountMap.Add((int)currExchAcctRecordID, CreateNewAccountInfo(account));
                    }
                }

                int recordId;
                // Second pass, run once the exchange list is complete. It caches the legacy rows
                // of exchange and foreign trade accounts and captures the trade debtor and
                // creditor control accounts for the skip log.
                foreach (var account in accountsByRecID)
                {
                    recordId = (int)account[REC_ID];

                    // These cached rows let InsertAccount, InsertActivitiesAndBudgets and the
                    // trade helpers add an exchange account's amounts to the accounts that point
                    // at it. Add throws if a record ID appears twice.
                    if (UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains(recordId))
                    {
                        _currencyExchangeAccountDataMap.Add(recordId , account);
                    }

                    if (UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts.Contains(recordId) ||
                    UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts.Contains(recordId))
                    {
                        _foreignTradeCreditorsDebtorsAccountDataMap.Add(recordId, account);
                    }

                    // An account matching the debtors control setting is not also checked against
                    // the creditors setting.
                    if (IsDefaultAccount(recordId, DefaultAccountSettingType.TradeDebtorsControlAccount))
                    {
                        tdAccount = CreateNewAccountInfo(account);
                    }
                    else if (IsDefaultAccount(recordId, DefaultAccountSettingType.TradeCreditorsControlAccount))
                    {
                        tcAccount = CreateNewAccountInfo(account);
                    }
                }

                // The destination table name comes from the adapter's first mapping. The
                // identity-insert switch and the column limit lookups therefore use the same name
                // the adapter writes to.
                _accountTableName = _accountsTableAdapter.Adapter.TableMappings[0].DataSetTable;

                // The precision and scale map is cleared and rebuilt from the destination schema
                // before any value is range checked.
                UpgradeLogging.DecimalColumnPrecScaleMap.Clear();


                foreach (string col in new string[]
                                           {
                                               COLUMN_ACCT_CONVERSION_OPENING_BALANCE, COLUMN_ACCT_CONVERSION_OPENING_BALANCE_FOREIGN,
                                               COLUMN_ACCT_CURRENT_BALANCE,COLUMN_ACCT_CURRENT_BALANCE_FOREIGN,
                                               COLUMN_ACCT_PRE_ACTIVITY,COLUMN_ACCT_PRE_ACTIVITY_FOREIGN
                                           })
                {
                    
                    // Reads the column's precision and scale into UpgradeLogging's map. The
                    // "Table-Column" name stored next is the key that InsertAccount passes back
                    // when validating.
                    UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, this._accountTableName, col);
                    
                    string columnShortName = _accountTableName + "-" + col;

                    _tableColumnMap.Add(col, columnShortName);
                }


                // The order runs from Period1 to Period13, so index j in
                // InsertActivitiesAndBudgets picks the budget column for the j-th month of the
                // fiscal year.
                var budgetColumnMap = new[] { COLUMN_PERIOD1,COLUMN_PERIOD2, COLUMN_PERIOD3,
                                              COLUMN_PERIOD4,COLUMN_PERIOD5, COLUMN_PERIOD6,
                                              COLUMN_PERIOD7,COLUMN_PERIOD8, COLUMN_PERIOD9,
                                              COLUMN_PERIOD10,COLUMN_PERIOD11, COLUMN_PERIOD12, COLUMN_PERIOD13 };

                foreach (var col in budgetColumnMap)
                {
                    UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "AccountBudget", col);

                    _tableColumnMap.Add(col, "AccountBudget" + "-" + col);
                }

                // Register columns are named directly here rather than through an adapter mapping.
                foreach (var col in new[] { COLUMN_ACTIVITY, COLUMN_ADJUSTMENT, COLUMN_ACTIVITY13_PERIOD, COLUMN_ADJUSTMENT13_PERIOD })
                {
                    UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "AccountRegister", col);

                    _tableColumnMap.Add(col, "AccountRegister" + "-" + col);
                }

                // Third pass: each account is either logged as skipped or inserted, and the
                // progress counter advances in both cases.
                int skippedAccountCount = 0;
                foreach (var account in accountsByRecID)
                {
                    int accountRecordID = (int)account[REC_ID];

                    // With multi-currency on, foreign trade debtor, creditor and exchange accounts
                    // get no rows of their own. Their amounts reach the control accounts through
                    // GetBalancesFromTradeAccounts and GetNetActivityFromTradeAccounts, or reach
                    // the accounts pointing at them.
                    if(UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && 
                        (UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts.Contains(accountRecordID) ||
                        UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts.Contains(accountRecordID) ||
                        UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains(accountRecordID)))
                    {
                        skippedAccountCount++;

                        AddAccountNotMigratedMsgToLog(CreateNewAccountInfo(account), tcAccount, tdAccount);
                    }
                    else
                    {
                      // InsertAccount must run first, because it adds the opening balance entries
                      // that InsertActivitiesAndBudgets reads and reduces for the same account.
                      InsertAccount(account, currentEarningsAcctIDs, retainedEarningsAcctIDs);
                      
                      InsertBankingDetails(account);

                      // Exchange accounts reach this branch only with multi-currency off. They get
                      // an account row but no register or budget rows.
                      if (!UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains(accountRecordID))
                      {
                          InsertActivitiesAndBudgets(account, premierFiscalYear, premierFiscalMonth, budgetColumnMap);
                      }
                    }

                    EventDetails.CurrentStepItemNumber++;
                    UpgraderStatusChanged();
                }

                // One summary warning, written after the per-account warnings from
                // AddAccountNotMigratedMsgToLog.
                if (skippedAccountCount > 0)
                {
                    UpgradeLogging.AddWarning("[MC] {0} Accounts skipped", skippedAccountCount);
                }
            }
        }

        /// <summary>
        /// Builds the short account summary used for logging and for CurrencyExchangeAccountMap.
        /// The stored type is shifted by one, the same shift InsertAccount applies, so a stored 0
        /// becomes AccountType 1. The sub type is cast unchanged and the name bytes are converted
        /// to a string.
        /// </summary>
        private static PrmAccountInfo CreateNewAccountInfo(PrmDataRow row)
        {
            return new PrmAccountInfo
            {
                RecordId = (int)row[REC_ID],
                AcctType = (AccountType)((short)row[ACCT_TYPE] + 1),
                SubAcctType = (SubAccountType)((short)row[SUB_ACCT_TYPE]),
                AccountNumber = (int)row[ACCT_NUM],
                AccountName = PrmDataUtility.ByteArrayToString((byte[])row[ACCT_NAME])
            };
        }

        /// <summary>
        /// Writes one warning per skipped account, naming where its balance went. Trade debtor
        /// accounts name the debtors control account, and trade creditor accounts name the
        /// creditors control account. For an exchange account, the target follows the first account
        /// recorded as pointing at it: the debtors or creditors control when that account is a
        /// trade account, otherwise that account itself. If nothing matches, the skipped account
        /// names itself.
        /// </summary>
        private void AddAccountNotMigratedMsgToLog(PrmAccountInfo skippedAccount, PrmAccountInfo tcAccount, PrmAccountInfo tdAccount)
        {
            PrmAccountInfo prmAccountInfo = skippedAccount;
            string accountTypeName = "";
            if (UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts.Contains(skippedAccount.RecordId))
            {
                accountTypeName = "Fx Trade Debtors";
                prmAccountInfo = tdAccount;
            }
            else if (UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts.Contains(skippedAccount.RecordId))
            {
                accountTypeName = "Fx Trade Creditors";
                prmAccountInfo = tcAccount;
            }
            else if (UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains(skippedAccount.RecordId))
            {
                accountTypeName = "Fx Exchange";

                // The key is present because CurrencyExchangeAccountList and
                // CurrencyExchangeAccountMap are filled together in Migrate's first pass.
                PrmAccountInfo currExchAcct = UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountMap[skippedAccount.RecordId];
                if (UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts.Contains(currExchAcct.RecordId))
                {
                    prmAccountInfo = tdAccount;
                }
                else if (UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts.Contains(currExchAcct.RecordId))
                {
                    prmAccountInfo = tcAccount;
                }
                else
                {
                    prmAccountInfo = currExchAcct;
                }
            }

            // Writes the type, number and name, e.g. type 1, number 1200 and name "Cash" give
            // "1-1200 Cash".
            Func<PrmAccountInfo, string> getAccountString = accountInfo => string.Format("{0}-{1,0000} {2}", (int)accountInfo.AcctType, accountInfo.AccountNumber, accountInfo.AccountName);

            UpgradeLogging.AddWarning("[MC] Account: '{0}' ({1}) not migrated. Balance moved to '{2}'",
                                      getAccountString(skippedAccount),
                                      accountTypeName,
                                      getAccountString(prmAccountInfo));
        }

        /// <summary>
        /// Filter the original accounts data; leaving out hidden (level 0) accounts and clearing up pointers to hidden headers.
        /// </summary>
        /// <param name="dataAccessor">PrmTableDataAccessor holding Account table data.</param>
        private static IEnumerable<PrmDataRow> FilterOutHiddenAccounts(PrmTableDataAccessor dataAccessor)
        {
            //get a list of all Hidden headers
            List<int> hiddenAcctIdList = dataAccessor.DataRows.Where(dataRow => (short)dataRow[LEVEL] == (short)0).Select(dataRow => (int)dataRow[REC_ID]).ToList();

            //get account rows that are not hidden
            IEnumerable<PrmDataRow> accountsToFilter = dataAccessor.DataRows.Where(dataRow => ((short)dataRow[LEVEL]) != (short) 0);

            // Rows are yielded, and their parent pointer cleared, only as the caller enumerates;
            // Migrate forces this at once with ToList. Clearing changes the source row itself, so
            // InsertAccount later reads a null parent pointer and inserts the account without a
            // parent.
            foreach (PrmDataRow accountRow in accountsToFilter)
            {
                //set UpPtr to null if the account has a hidden header
                if (accountRow[UP_PTR] != null && hiddenAcctIdList.Contains((int)accountRow[UP_PTR]))
                {
                    accountRow.GetColumnData(UP_PTR).Data = null;
                }

                yield return accountRow;
            }
        }

        /// <summary>
        /// Method to migrate the account data to Account table in V1 database.
        /// </summary>
        /// <param name="dataRow">Source PrmDataRow</param>
        /// <param name="currentEarningsAcctIDs">List of account ids which are the current earnings header account ids.</param>
        /// <param name="retainedEarningsAcctIDs">List of account ids which are the retained earnings header account ids.</param>
        private void InsertAccount(PrmDataRow dataRow, IEnumerable<int> currentEarningsAcctIDs, IEnumerable<int> retainedEarningsAcctIDs)
        {
            // Enable identity insert (explicitly supply the RecordIDs)
            using (new AutoIdentityInsertEnabler(_accountTableName, DestDbCeConnection))
            {
                //values from the v16 accounts table required for the v1 accounts table
                bool isReportingBasis = false;
                // These flags stay false except for level-1 headers and for the current and
                // retained earnings accounts, which are handled below.
                bool isTransType = false;
                bool isLocked = false;
                bool isHeader = (short)dataRow[IS_HEADER] != 0;
                string caiData08 = string.Empty;
                string caiData01 = string.Empty;
                int acctId = (int)dataRow[REC_ID];
                // Foreign key into AlphaDataTable; null means the account has no extra text
                // fields.
                int? caAlphaInfo = (int?)dataRow[ALPA_FK];
                short level = (short)dataRow[LEVEL];
                int? currExchAcctId = (int?)dataRow[CURR_EXCH_ACCT];

                // The historical balancing default setting supplies the retained earnings ID used
                // later for the opening balance adjustment. It stays 0 when the setting is missing
                // or null.
                int retainedEarningsAccountId = 0;
                List<KeyValuePair<int, Tuple<decimal, decimal>>> currencyBalances = null;
                if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey((int)DefaultAccountSettingType.HistoricalBalancingAccount))
                {
                    retainedEarningsAccountId = (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[(int)DefaultAccountSettingType.HistoricalBalancingAccount] ?? retainedEarningsAccountId);
                }

                // Both fields are reloaded on every call, and InsertActivitiesAndBudgets reads
                // them right after this call for the same account.
                _currentYearEarningsAccount = 0;
                if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey((int)DefaultAccountSettingType.CurrentYearEarningAccount))
                {
                    _currentYearEarningsAccount = UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[(int)DefaultAccountSettingType.CurrentYearEarningAccount] ?? _currentYearEarningsAccount;
                }

                _retainedEarningsAccount = 0;
                if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey((int)DefaultAccountSettingType.RetainedEarningAccount))
                {
                    _retainedEarningsAccount = UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[(int)DefaultAccountSettingType.RetainedEarningAccount] ?? _retainedEarningsAccount;
                }

                // Set Preactivity Conversion Period One Year Period
                int premierFiscalYear = UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
                int premierFirstFiscalMonth = UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth;

                // A fiscal year starting in month 1 has its year raised by one. Example: year Y
                // starting in month 7 gives day 1 of month 7 in Y-2, with a pre-activity date in
                // Y-1. Year Y starting in month 1 gives month 1 of Y-1, with a pre-activity date
                // in Y.
                if (premierFirstFiscalMonth == 1)
                {
                    premierFiscalYear++;
                }

                DateTime currActivityConvDate = new DateTime(premierFiscalYear - 2, premierFirstFiscalMonth, 1);

                // Stored for the expense window in InsertActivitiesAndBudgets. It is recomputed on
                // every call from the same fiscal settings.
                _preActivityDate = currActivityConvDate.AddYears(1);

                // Level-1 headers get all three flags; headers at other levels get none.
                if (isHeader)
                {
                    if(level == 1)
                    {
                        //Earnings Account normalisation flag
                        isLocked = true;
                        isReportingBasis = isTransType = true;
                    }
                }
                else
                {
                    // An account in both lists ends up with reporting basis and locked both set.
                    if (currentEarningsAcctIDs.Contains(acctId))
                    {
                        isReportingBasis = isLocked = true;

                    }

                    if (retainedEarningsAcctIDs.Contains(acctId))
                    {
                        isReportingBasis = true;
                    }
                }

                // When the alpha row is missing, both text fields stay empty strings.
                if (caAlphaInfo != null)
                {
                    var alphaInfoRow = AlphaDataTable.FindByRecordID((int)caAlphaInfo);
                    if (alphaInfoRow != null)
                    {
                        caiData08 = alphaInfoRow.AlphaInfo08;

                        caiData01 = alphaInfoRow.AlphaInfo01;
                    }
                }

                // The first bit of the flag array marks a credit account, and every amount read
                // from this row is negated for it.
                bool isCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)dataRow[FLAGS], 0, 1) == 1;

                decimal currentBalance = InvertAmountForCreditAccount(isCreditAccount,dataRow[CURR_BAL]);

                decimal preActivity = InvertAmountForCreditAccount(isCreditAccount,dataRow[PRE_ACTIVITY]);

                int? parentAccountId = (int?)dataRow[UP_PTR];

                // Same one-step type shift as CreateNewAccountInfo. The shifted type and the
                // number together build the formatted account number.
                short acctType = (short)((short)dataRow[ACCT_TYPE] + 1);

                int acctNumber = (int)dataRow[ACCT_NUM];

                string accountNumber = VALNEVIK.Huxley.Utilities.ARLive.Account.AccountUtility.FormatAccountNumber(acctType, acctNumber);

                int lastReconcileNumber = (int)dataRow[LAST_CHECK];

                short keyLevel = (short)dataRow[LEVEL];

                string acctName = PrmDataUtility.ByteArrayToString((byte[])dataRow[ACCT_NAME]);

                // Bit 6 of the flags gives the tax exemption, and the two bits starting at
                // position 9 give the attribute value.
                bool taxExemptAccount = ((BitArray)dataRow[FLAGS])[6];

                short attribute = PrmDataUtility.ShortFromBitArray((BitArray)dataRow[FLAGS],9,2);

                bool isActive = (short)dataRow[IS_INACTIVE] == 0;

                // Headers never get a default tax code.
                int? defTaxCodeId = isHeader ? null : (int?)dataRow[TAXCODE_FK];

                short acctSubType = (short)dataRow[SUB_ACCT_TYPE];

                DateTime? lastReconcileDate = (DateTime?)dataRow[STMNT_DATE];
                
                // A date the destination cannot hold is set to null with a warning, so the insert
                // does not fail.
                if (lastReconcileDate.HasValue &&
                    !UpgradeLogging.ValidateDateTimeLimit((DateTime)lastReconcileDate))
                {
                    lastReconcileDate = null;
                    UpgradeLogging.WarningList.Add("AccountId: " + acctId + " LastReconcileDate is out of range. Set to null.");
                }
                // Premier uses trailing sign, so reverse for credit accounts
                var convOpenBalance = InvertAmountForCreditAccount(isCreditAccount,dataRow[BEGIN_BAL]);

                int? currencyId = (int?)dataRow[CURRENCY_FK];

                // The local currency is stored as null, so a non-null currencyId below means a
                // foreign currency account.
                currencyId = (currencyId == UpgradeVersionLegacyToV1Helper.LocalCurrencyId ? null : currencyId);

                // Both foreign amounts start as zero with one decimal place, and they stay that
                // way for local currency accounts.
                decimal convOpenBalanceFrgn = new decimal(0, 0, 0, false, 1);
                decimal currBalFrgn = new decimal(0, 0, 0, false, 1);
                
                if (currencyId != null)
                {
                    // A foreign account's own amounts are taken as its foreign amounts. Each is
                    // range checked, and any failure throws and stops the step.
                    convOpenBalanceFrgn = convOpenBalance;

                    
                    //Validate Decimal Values before inserting.
                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACCT_CONVERSION_OPENING_BALANCE_FOREIGN], convOpenBalanceFrgn))
                    {
                        UpgradeLogging.WarningList.Add("AccountId: " + acctId + " OpenBalanceForeign is out of range.");
                        throw new HuxleyUpgraderException(ExceptionCodes.ValueOutOfRangeInsertingRecord);
                    }

                    currBalFrgn = currentBalance;

                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACCT_CURRENT_BALANCE_FOREIGN], currBalFrgn))
                    {
                        UpgradeLogging.WarningList.Add("AccountId: " + acctId + " CurrentBalanceForeign is out of range.");
                        throw new HuxleyUpgraderException(ExceptionCodes.ValueOutOfRangeInsertingRecord);
                    }

                    decimal preActActivityFrgn = preActivity;

                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACCT_PRE_ACTIVITY_FOREIGN], preActActivityFrgn))
                    {
                        UpgradeLogging.WarningList.Add("AccountId: " + acctId + " PreActivityForeign is out of range.");
                        throw new HuxleyUpgraderException(ExceptionCodes.ValueOutOfRangeInsertingRecord);
                    }

                    // Only the bank and liability subtypes named here keep a currency, mapped
                    // through GetCurrencyFromMapper. Every other foreign account is logged and
                    // migrated as a local currency account.
                    if ((acctType == (int)AccountType.Bank && acctSubType == (int)SubAccountType.BankPayPal) || 
                        (acctType == (int)AccountType.Liability && acctSubType == (int)SubAccountType.LiabilityTradeCreditors))
                    {
                        // Migrate the PayPal and TradeCreditor currency according to current mapper since it could have multi currency
                        currencyId = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper((int)currencyId).Id;
                    }
                    else
                    {
                        CurrencyInfo currInfo;
                        UpgradeVersionLegacyToV1Helper.CurrencyIdMapper.TryGetValue((int)currencyId, out currInfo);

                        // "---" is logged when the currency ID is not in CurrencyIdMapper.
                        UpgradeLogging.AddWarning("[MC] AccountId: {0} Number: {1}-{2} Name: {3} Currency: {4} -> Migrated as local currency account.", acctId, acctType, acctNumber, acctName, currInfo != null ? currInfo.Code : "---");
                        
                        // With the currency cleared, the balance row below gets a zero foreign
                        // balance.
                        currencyId = null;
                    }

                    // When the account points at a cached exchange account, that account's
                    // sign-corrected amounts are added to this one's. Example: own current balance
                    // 100 and exchange balance 20 give 120. Pre-activity and opening balance are
                    // combined the same way.
                    if (currExchAcctId != null && _currencyExchangeAccountDataMap.ContainsKey((int)currExchAcctId))
                    {
                        var currExchAcctRow = _currencyExchangeAccountDataMap[(int)currExchAcctId];

                        bool isCurrExchAcctCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)currExchAcctRow[FLAGS], 0, 1) == 1;

                        var currExchAcctBal = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount,currExchAcctRow[CURR_BAL]);

                        currExchAcctBal += currBalFrgn;

                        currentBalance = currExchAcctBal;

                        var currConvActivityFrgn = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount,currExchAcctRow[PRE_ACTIVITY]);
                        
                        currConvActivityFrgn += preActActivityFrgn;

                        preActivity = currConvActivityFrgn;

                        var accConvOpenBalanceAdjFrgn = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount,currExchAcctRow[BEGIN_BAL]);

                        accConvOpenBalanceAdjFrgn += convOpenBalanceFrgn;

                        convOpenBalance = accConvOpenBalanceAdjFrgn;

                        DateTime? currencyReconcileDate = (DateTime?)currExchAcctRow[STMNT_DATE];
                        if (currencyReconcileDate.HasValue &&
                            !UpgradeLogging.ValidateDateTimeLimit((DateTime)currencyReconcileDate))
                        {
                            currencyReconcileDate = null;
                            UpgradeLogging.WarningList.Add("AccountId: " + acctId + " LastReconcileDate for Exchange Account is out of range. Set to null.");
                        }

                        // Current Reconcile Date with the currency Reconcile date combined
                        if (null != currencyReconcileDate)
                        {
                            // Keeps the later of the two reconcile dates, or the exchange date
                            // when this account has none.
                            if ((null != lastReconcileDate && 0 > DateTime.Compare((DateTime)lastReconcileDate, (DateTime)currencyReconcileDate)) ||
                                null == lastReconcileDate)
                            {
                                lastReconcileDate = currencyReconcileDate;
                            }
                        }

                        // The chosen date is written into the exchange map entry and stored back
                        // under the same key. AddAccountNotMigratedMsgToLog and other readers of
                        // the map then see it.
                        var exchangeAccountInfo = UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountMap[(int)currExchAcctId];
                        exchangeAccountInfo.ReconDate = lastReconcileDate;
                        UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountMap[(int)currExchAcctId] = exchangeAccountInfo;
                    }
                }
                else if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && IsDefaultAccount(acctId, DefaultAccountSettingType.TradeDebtorsControlAccount))
                {
                    decimal openBalanceAdjustment, currentBalanceAdjustment, preActivityAdjustment;
                    currencyBalances = GetBalancesFromTradeAccounts(UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts, 
                                                                        out openBalanceAdjustment, 
                                                                        out currentBalanceAdjustment,
                                                                        out preActivityAdjustment);
                    currentBalance += currentBalanceAdjustment;
                    convOpenBalance += openBalanceAdjustment;
                    preActivity += preActivityAdjustment;
                }

                else if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && IsDefaultAccount(acctId, DefaultAccountSettingType.TradeCreditorsControlAccount))
                {
                    decimal openBalanceAdjustment, currentBalanceAdjustment, preActivityAdjustment;
                    currencyBalances = GetBalancesFromTradeAccounts(UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts, 
                                                                        out openBalanceAdjustment, 
                                                                        out currentBalanceAdjustment, 
                                                                        out preActivityAdjustment);
                    currentBalance += currentBalanceAdjustment;
                    convOpenBalance += openBalanceAdjustment;
                    preActivity += preActivityAdjustment;
                }
                else if (UpgradeVersionLegacyToV1Helper.CurrencyExchangeAccountList.Contains(acctId))
                {
                    currentBalance = 0;
                    currBalFrgn = 0;
                    preActivity = 0;
                    convOpenBalance = 0;
                    convOpenBalanceFrgn = 0;
                }

                // The local amounts are checked only now, after trade and exchange amounts have
                // been added. A failure throws, unlike the register checks, which set the value to
                // zero and continue.
                if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACCT_CURRENT_BALANCE], currentBalance))
                {
                    //Failed Validation
                    UpgradeLogging.WarningList.Add("AccountId: " + acctId + " CurrentBalance is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.ValueOutOfRangeInsertingRecord);
                }

                //Validate Decimal Values before inserting
                if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACCT_PRE_ACTIVITY], preActivity))
                {
                    //Failed Validation
                    UpgradeLogging.WarningList.Add("AccountId: " + acctId + " PreActivity is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.ValueOutOfRangeInsertingRecord);
                }

                //Validate Decimal Values before inserting.
                if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACCT_CONVERSION_OPENING_BALANCE], convOpenBalance))
                {
                    //Failed Validation
                    UpgradeLogging.WarningList.Add("AccountId: " + acctId + " OpenBalance is out of range.");
                    throw new HuxleyUpgraderException(ExceptionCodes.ValueOutOfRangeInsertingRecord);
                }

                // Insert account table
                _accountsTableAdapter.Insert(
                    acctId, //AccountID -- Identity Insert should be explicitly enabled.
                    convOpenBalance,
                    convOpenBalanceFrgn,
                    parentAccountId,
                    acctNumber,
                    accountNumber,
                    lastReconcileNumber,
                    keyLevel,
                    acctType,
                    isHeader,
                    taxExemptAccount,
                    attribute,
                    acctName,
                    isActive,
                    defTaxCodeId,
                    acctSubType,
                    caiData08,
                    caiData01,
                    currencyId,
                    isReportingBasis,
                    isTransType,
                    isLocked,
                    lastReconcileDate,
                    false);

                // One balance row per account. The foreign balance is written only while a
                // currency is still set.
                _accountBalanceTableAdapter.Insert(
                    acctId,
                    currentBalance,
                    currencyId != null ? currBalFrgn : decimal.Zero,
                    currencyId);

                // Only control accounts have currency pairs, and pairs with both amounts zero are
                // skipped. Item1 is the trade account's own balance; Item2 adds its exchange
                // account's balance.
                if (null != currencyBalances)
                {
                    foreach (KeyValuePair<int, Tuple<decimal, decimal>> curBal in currencyBalances.Where(a => !(a.Value.Item1 == decimal.Zero && a.Value.Item2 == decimal.Zero)))
                    {
                        _accountBalanceForeignTableAdapter.Insert(
                           acctId,
                           decimal.Zero,
                           curBal.Value.Item1,
                           curBal.Key,
                           curBal.Value.Item2
                           );
                    }
                }

                // Shifted types 1 to 3 count as asset or liability, the same test
                // InsertActivitiesAndBudgets uses.
                bool isAssetOrLiability = 0 < acctType && acctType < 4;

                // The entry is the current balance minus the opening balance, e.g. 500 and 200
                // give 300. InsertActivitiesAndBudgets subtracts each month's activity from it
                // through an indexer that needs this key.
                if (acctId != _currentYearEarningsAccount)
                {
                    if (isAssetOrLiability)
                    {
                        UpgradeVersionLegacyToV1Helper.AccountOpenBalance.Add(acctId, currentBalance - convOpenBalance);
                    }
                }

                // Without a conversion date this block is skipped, as InsertActivitiesAndBudgets
                // also returns early without it.
                if (_premierConversionDate.HasValue && _premierConversionDate.Value <= currActivityConvDate)
                {
                    // The current earnings account gets its entry here instead, as pre-activity
                    // minus opening balance, so it never gets two entries.
                    if (acctId == _currentYearEarningsAccount)
                    {
                        UpgradeVersionLegacyToV1Helper.AccountOpenBalance.Add(acctId, preActivity - convOpenBalance);
                    }

                    var accConvOpenBalanceAdj = InvertAmountForCreditAccount(isCreditAccount, dataRow[OPEN_BAL_ADJ]);

                    // For the retained earnings account, the adjustment is removed only from the
                    // value kept for normalisation; the inserted row keeps the full amount.
                    // Example: 1000 with an adjustment of 150 stores 850.
                    if (retainedEarningsAccountId == acctId && convOpenBalance != decimal.Zero)
                    {
                        convOpenBalance -= accConvOpenBalanceAdj;
                    }
                }

                // Add throws if the ID repeats. InsertActivitiesAndBudgets reads this value back
                // for the same account.
                _accountOpeningBalanceMap.Add(acctId, convOpenBalance);
            }
        }

        /// <summary>
        /// Method to migrate banking detail data to BankingDetails and AccountBankingDetails tables in V1 database.
        /// </summary>
        /// <param name="dataRow">Source PrmDataRow</param>
        private void InsertBankingDetails(PrmDataRow dataRow)
        {
            // Only non-header checking accounts get banking rows. Each such account gets one pair,
            // with empty strings when there is no alpha info.
            bool isHeader = (short)dataRow[IS_HEADER] != 0;
            bool isChecking = (short)dataRow[IS_CHECKING] != 0;
            if (!isHeader && isChecking)
            {
                // Aqcuire all adapters and data
                int acctId = (int)dataRow[REC_ID];
                string alphaInfo02 = string.Empty;
                string alphaInfo03 = string.Empty;
                string alphaInfo04 = string.Empty;
                string alphaInfo05 = string.Empty;
                string alphaInfo06 = string.Empty;
                string alphaInfo07 = string.Empty;
                string alphaInfo12 = string.Empty;
                string alphaInfo13 = String.Empty;
                string alphaInfo14 = string.Empty;
                string eftUserNumber = string.Empty;

                // Bits 7 and 8 of the flags hold the direct entry and valid flags.
                bool isDirectEntry = ((BitArray)dataRow[FLAGS])[7];
                bool isValidBsb = ((BitArray)dataRow[FLAGS])[8];

                int? caAlphaInfo = (int?)dataRow[ALPA_FK];
                var alphaInfoRow = caAlphaInfo != null ? AlphaDataTable.FindByRecordID((int)caAlphaInfo) : null;
                // FindByRecordID is checked for null, as in InsertAccount.
                if (alphaInfoRow != null)
                {
                    alphaInfo02 = alphaInfoRow.AlphaInfo02;

                    // When the valid flag is set, an AlphaInfo03 of up to 9 characters becomes the
                    // EFT user number and alphaInfo03 stays empty. A longer value is kept as
                    // alphaInfo03, the flag is cleared and a warning is logged.
                    if (isValidBsb)
                    {
                        if (alphaInfoRow.AlphaInfo03.Length <= 9)
                        {
                            eftUserNumber = alphaInfoRow.AlphaInfo03;
                        }
                        else
                        {
                            alphaInfo03 = alphaInfoRow.AlphaInfo03;
                            isValidBsb = false;

                            int acctNumber = (int)dataRow[ACCT_NUM];
                            short acctType = (short)((short)dataRow[ACCT_TYPE] + 1);
                            UpgradeLogging.WarningList.Add("AccountNumber: " + acctType + "-" + acctNumber + ". Bank Account Number " + alphaInfoRow.AlphaInfo03 + " format is invalid.");
                        }
                    }
                    else
                    {
                        alphaInfo03 = alphaInfoRow.AlphaInfo03;
                    }

                    alphaInfo04 = alphaInfoRow.AlphaInfo04;
                    alphaInfo05 = alphaInfoRow.AlphaInfo05;
                    alphaInfo06 = alphaInfoRow.AlphaInfo06;
                    alphaInfo07 = alphaInfoRow.AlphaInfo07;
                    alphaInfo12 = alphaInfoRow.AlphaInfo12;
                    alphaInfo13 = alphaInfoRow.AlphaInfo13;
                    alphaInfo14 = alphaInfoRow.AlphaInfo14;
                }

                // Insert bankingdetail table
                int bankingDetailId = _bankingDetailsTableAdapter.InsertNewRow(alphaInfo02, alphaInfo03.ToUpper(), alphaInfo04, 
                                                                               alphaInfo12, alphaInfo13, alphaInfo14, eftUserNumber);
                // Insert accountbankdetail table
                _accountBankDetailTableAdaptor.InsertNewRow(acctId, alphaInfo05.ToUpper(), alphaInfo06, alphaInfo07, 
                                                            isValidBsb, isDirectEntry, bankingDetailId);
            }
        }

        /// <summary>
        /// Method to migrate the account activities and budgets data.
        /// </summary>
        /// <param name="dataRow">Source PrmDataRow</param>
        /// <param name="currFiscYr">Curent fiscal Year</param>
        /// <param name="lastFiscMonth">The month when fiscal period ends. (Normally 12)</param>
        /// <param name="columnNames">Collection of budget periods</param>
        private void InsertActivitiesAndBudgets(PrmDataRow dataRow, int currFiscYr, int lastFiscMonth, string[] columnNames)
        {
            // Without a conversion date, no register, budget or 13-period data is written.
            if (!_premierConversionDate.HasValue)
                return;

            bool isCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)dataRow[FLAGS], 0, 1) == 1;
            bool isHeader = (bool)((short)dataRow[IS_HEADER] != 0);
            int recId = (int)dataRow[REC_ID];

            var convMonth = _premierConversionDate.Value.Month;
            // The month before conversion. Months up to and including it are treated as
            // pre-conversion and go into the adjustment column.
            var premierConvMonth = _premierConversionDate.Value.AddMonths(-1);

            // The amount InsertAccount stored for this account; it stays zero if the account has
            // none.
            decimal openingBalanceAdjustment = new decimal();

            short acctType = (short)((short)dataRow[ACCT_TYPE] + 1);
            bool isAssetOrLiability = 0 < acctType && acctType < 4;

            if (_accountOpeningBalanceMap.Any() && _accountOpeningBalanceMap.ContainsKey(recId))
            {
                openingBalanceAdjustment = _accountOpeningBalanceMap[recId];
            }

            // Collects opening balance adjustments: the trade accounts' for control accounts, then
            // this account's own, then its exchange account's. It is used below to spot activity
            // that already carries them.
            decimal changeInNetActivity = new decimal();

            int? currencyId = (int?)dataRow[CURRENCY_FK];

            int? currExchAcctId = (int?)dataRow[CURR_EXCH_ACCT];

            // For the multi-currency trade control accounts, a 2 x 13 grid of summed trade
            // activity is added to each month below.
            decimal[,] tradeActivityNet = null;
            if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && IsDefaultAccount(recId, DefaultAccountSettingType.TradeDebtorsControlAccount))
            {
                tradeActivityNet = GetNetActivityFromTradeAccounts(UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts, out changeInNetActivity);
            }
            else if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && IsDefaultAccount(recId, DefaultAccountSettingType.TradeCreditorsControlAccount))
            {
                tradeActivityNet = GetNetActivityFromTradeAccounts(UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts, out changeInNetActivity);
            }

            changeInNetActivity += InvertAmountForCreditAccount(isCreditAccount, dataRow[OPEN_BAL_ADJ]);

            // Exchange account normalised balance adjustment
            PrmDataRow currencyExchangeAccountRow = null;
            bool isCurrencyExchangeAccountCreditAccount = false;
            bool isUseCurrencyExchangeAccount = false;
            if (currExchAcctId != null && _currencyExchangeAccountDataMap.TryGetValue((int)currExchAcctId, out currencyExchangeAccountRow))
            {
                isCurrencyExchangeAccountCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)currencyExchangeAccountRow[FLAGS], 0, 1) == 1;
                isUseCurrencyExchangeAccount = true;
                changeInNetActivity += InvertAmountForCreditAccount(isCurrencyExchangeAccountCreditAccount, currencyExchangeAccountRow[OPEN_BAL_ADJ]);
            }

            // Running total of the year's raw activity, reset at each year pass. The current
            // earnings account uses it in the month before conversion.
            decimal currDateCh13Per = new decimal(0, 0, 0, false, 1);

            // Non-zero pre-activity means earlier activity already exists, which turns off the
            // exact-value normalisation cases below.
            decimal convActivity = InvertAmountForCreditAccount(isCreditAccount,dataRow[PRE_ACTIVITY]);

            // i is the year pass: 0 for the earlier year and 1 for the later one, with 12 months
            // each.
            for (short i = 0; i <= 1; i++)
            {
                //current amount
                int currMthYear = 0;

                currDateCh13Per = new decimal(0, 0, 0, false, 1);

                bool activityBeforeConversion = convActivity != 0;

                for (int j = 0; j < 12; j++)
                {
                    //Current-Year Earnings activity  
                    decimal currActivity = new decimal();

                    // Adjustment to current activity
                    decimal acctActivity = new decimal();

                    // current 13th period activity
                    decimal acct13PerActivity = new decimal();

                    //Current Year Activity
                    decimal currentYrActivity = InvertAmountForCreditAccount(isCreditAccount,dataRow[NET_ACTIVITY(i, j)]);
                    
                    // The exchange account's and trade accounts' amounts for the same cell are
                    // added before any normalisation.
                    if (isUseCurrencyExchangeAccount)
                    {
                        currentYrActivity += InvertAmountForCreditAccount(isCurrencyExchangeAccountCreditAccount, currencyExchangeAccountRow[NET_ACTIVITY(i, j)]);
                    }
                    
                    if (tradeActivityNet != null)
                        currentYrActivity += tradeActivityNet[i, j];

                    //Account activity per month
                    int currMth = ((lastFiscMonth + j) % 12) + 1;

                    // currMth starts at the month after the last fiscal month, so with last month
                    // 6, j = 0 gives 7 and j = 6 gives 1. Months up to the last fiscal month fall
                    // in currFiscYr + i - 1, later ones a year earlier. With Y and i = 0, months 7
                    // to 12 are in Y-2 and months 1 to 6 in Y-1. With last month 12, every month
                    // is in Y+i-1.
                    currMthYear = (currMth <= lastFiscMonth) ? ((currFiscYr + i) - 1) : (currFiscYr + i) - 2;

                    // Day 1 of the month, compared against the month before conversion and the
                    // pre-activity date.
                    DateTime actMthYear = new DateTime(currMthYear, currMth, 1);

                    // Summed before the normalisation below changes the month's value.
                    currDateCh13Per += currentYrActivity;

                    // normalise the Opening Balance Adjustment (Conversion) based on number of the months since the migration,
                    // unless the activity for the conversion period comes from the 13th period file.
                    if (!UpgradeVersionLegacyToV1Helper.PremierDatafileIs13Period || UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth != convMonth)
                    {
                        // Normalisation runs only when the account has an opening balance
                        // adjustment.
                        if (openingBalanceAdjustment != decimal.Zero)
                        {
                            // Increase in Current Earning under Legacy Normalisation
                            if (actMthYear.CompareTo(premierConvMonth) == 0 || (!activityBeforeConversion && currentYrActivity != decimal.Zero && currentYrActivity == openingBalanceAdjustment && isAssetOrLiability && currMth == UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth && actMthYear.CompareTo(premierConvMonth) < 0))
                            {
                                // Taken out of the month before conversion. It is also taken out
                                // of an asset or liability account's earlier first-fiscal month
                                // whose value equals it exactly while no earlier activity was
                                // seen. Example: activity 500 with adjustment 300 leaves 200.
                                currentYrActivity -= openingBalanceAdjustment;
                                activityBeforeConversion = true;
                            }
                            // Increase in Current Earning under VALNEVIK Normalisation
                            else if ((!activityBeforeConversion && currentYrActivity != decimal.Zero && currentYrActivity == (openingBalanceAdjustment - changeInNetActivity) && isAssetOrLiability && currMth == UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth && actMthYear.CompareTo(premierConvMonth) < 0))
                            {
                                // Activity equal to the adjustment minus changeInNetActivity is
                                // cleared under the same conditions. Example: adjustment 300 and
                                // change 100 clear an activity of 200.
                                currentYrActivity = new decimal();
                                activityBeforeConversion = true;
                            }

                            // For expense accounts, each month from the pre-activity date up to
                            // before the month before conversion reduces the remaining adjustment
                            // by its activity.
                            if (acctType == (int)AccountType.Expense && actMthYear.CompareTo(_preActivityDate) >= 0 && actMthYear.CompareTo(premierConvMonth) < 0)
                            {
                                openingBalanceAdjustment -= currentYrActivity;
                            }
                        }
                    }

                    // VALNEVIK Style Balancing Change
                    if (currentYrActivity != decimal.Zero && !activityBeforeConversion)
                    {
                        // Once a non-zero month is seen, later months can no longer match the
                        // exact-value cases above.
                        activityBeforeConversion = currentYrActivity != decimal.Zero;
                    }

                    // ACCOUNT BALANCING

                    // Account # != R/E acct#
                    // If it is the first of R-E or Forex
                    if ((recId != _retainedEarningsAccount || actMthYear.CompareTo(premierConvMonth) >= 0) &&
                        currentYrActivity != decimal.Zero && recId != (_currentYearEarningsAccount) && isAssetOrLiability)
                    {
                        // Asset and liability accounts other than current earnings have each
                        // non-zero month subtracted from their AccountOpenBalance entry. For
                        // retained earnings, only months from the month before conversion onward
                        // count. InsertAccount added the entry, so the indexer finds it.
                        UpgradeVersionLegacyToV1Helper.AccountOpenBalance[recId] -= (currentYrActivity);
                    }

                    // month before the conversion date, for all but the retained earnings account
                    if (actMthYear.CompareTo(premierConvMonth) == 0 && recId != _retainedEarningsAccount)
                    {
                        // In the month before conversion, the activity is dropped for asset and
                        // liability accounts. It is dropped for all accounts when conversion does
                        // not fall in the first fiscal month.
                        if (isAssetOrLiability || _premierConversionDate.Value.Month != UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth)
                        {
                            currentYrActivity = decimal.Zero;
                        }

                        // current earnings take the activity accumulated so far
                        if (recId == _currentYearEarningsAccount && _premierConversionDate.Value.Month == UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth)
                        {
                            // When conversion falls in the first fiscal month, the current
                            // earnings account takes the year's running total as its adjustment in
                            // that month.
                            currActivity = currDateCh13Per;
                        }
                    }

                    if (actMthYear.CompareTo(premierConvMonth) <= 0)
                    {
                        // up to the conversion month the activity is moved into the adjustment
                        currActivity += currentYrActivity;

                        // Zeroing after the move keeps each amount in only one register column.
                        currentYrActivity = decimal.Zero;
                    }

                    #region Value range validation
                    //AccountRegister.Activity decimal validation.
                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACTIVITY], currentYrActivity))
                    {
                        // An out-of-range register value is set to 0 with a warning rather than
                        // stopping the step.
                        currentYrActivity = decimal.Zero;
                        UpgradeLogging.WarningList.Add("AccountRegister: AccountID " + recId + " Activity amount for Month " + currMth + "Year " + currMthYear + " is out of range. Set to 0.");
                    }

                    //AccountRegister.Adjustment decimal validation.
                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ADJUSTMENT], currActivity))
                    {
                        currActivity = decimal.Zero;
                        UpgradeLogging.WarningList.Add("AccountRegister: AccountID " + recId + " Adjusted amount for Month " + currMth + "Year " + currMthYear + " is out of range. Set to 0.");
                    }

                    //AccountRegister.Activity13Period decimal validation.
                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ACTIVITY13_PERIOD], acctActivity))
                    {
                        acctActivity = decimal.Zero;
                        UpgradeLogging.WarningList.Add("AccountRegister: AccountID " + recId + " Activity 13th Period amount for Month " + currMth + "Year " + currMthYear + " is out of range. Set to 0.");
                    }

                    //AccountRegister.Adjustment13Period decimal validation.
                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COLUMN_ADJUSTMENT13_PERIOD], acct13PerActivity))
                    {
                        acct13PerActivity = decimal.Zero;
                        UpgradeLogging.WarningList.Add("AccountRegister: AccountID " + recId + " Adjusted 13th Period amount for Month " + currMth + "Year " + currMthYear + " is out of range. Set to 0.");
                    }
                    #endregion

                    // Writes one register row per account, year and month, 24 per account: record
                    // ID, year, month, activity, adjustment and the two 13th-period values.
                    _acctRegisterTableAdapter.Insert(recId, currMthYear, currMth, currentYrActivity, currActivity, acctActivity, acct13PerActivity);

                    if (!isHeader) //No Budgets if isHeader is True
                    {
                        // The budget for the same year pass and month, read from the budgets(i)(j)
                        // column and sign-corrected like the activity.
                        decimal actInsertBudgets = InvertAmountForCreditAccount(isCreditAccount,dataRow["budgets(" + i + ")(" + j + ")"]);

                        #region Value range validation

                        //AccountBudgets.Period1 - AccountBudgets.Period13 Decimal validation.
                        if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[columnNames[j]], actInsertBudgets))
                        {
                            // columnNames[j] gives the Period column for this month index; it is
                            // used here only to pick the range limits.
                            actInsertBudgets = decimal.Zero;
                            UpgradeLogging.WarningList.Add("AccountBudgets: AccountID " + recId + " Month " + j + " is out of range. Set to 0.");
                        }
                        #endregion

                        // Insert Budget info)
                        _accountBudgetsTableAdapter.InsertNewRow(recId, currMthYear + 1, currMth, actInsertBudgets, currencyId);
                    }
                }

                #region 13 Period
                // Insert 13-Period Month Data
                if (UpgradeVersionLegacyToV1Helper.PremierDatafileIs13Period && !isHeader)
                {
                    // Get next month to process
                    string accAmountKey = recId + "-" + currMthYear;
                    
                    // After the month loop, currMthYear holds the year of the pass's last month,
                    // so the key is the record ID and that year, e.g. "42-" followed by Y-1 for
                    // record 42 with last month 12 and i = 0. The amount is column 12, the 13th
                    // period, plus the exchange and trade amounts.
                    decimal accAmount = InvertAmountForCreditAccount(isCreditAccount,dataRow[NET_ACTIVITY(i, 12)]);

                    if (isUseCurrencyExchangeAccount)
                    {
                        accAmount += InvertAmountForCreditAccount(isCurrencyExchangeAccountCreditAccount,currencyExchangeAccountRow[NET_ACTIVITY(i, 12)]);
                    }

                    // only for 13th period datafiles add trade amounts if adjustment normalisation is configured to Huxley Style
                    if (tradeActivityNet != null)
                        accAmount += tradeActivityNet[i, 12];

                    // normalise the Opening Balance Adjustment (Conversion) based on number of the months since the migration
                    if (openingBalanceAdjustment != decimal.Zero && (currFiscYr + i - 1) == premierConvMonth.Year && UpgradeVersionLegacyToV1Helper.PremierDatafileIs13Period && UpgradeVersionLegacyToV1Helper.PremierFirstFiscalMonth == convMonth)
                    {
                        // In the conversion year, when a 13-period file's first fiscal month is
                        // the conversion month, the adjustment is taken out here. The monthly
                        // normalisation skipped that case.
                        accAmount -= openingBalanceAdjustment;
                    }

                    // Add throws on a repeated key. The two year passes give different years, so
                    // each account adds at most two entries.
                    UpgradeVersionLegacyToV1Helper.Account13PeriodAmount.Add(accAmountKey, accAmount);
                }
                #endregion
            }
        }

        /// <summary>
        /// Compares the ID with the helper's default setting of that type. A missing setting gives
        /// false, and a null setting never equals a record ID.
        /// </summary>
        private bool IsDefaultAccount(int recordId, DefaultAccountSettingType accountType)
        {
            int companyDefaultAccountType = (int)accountType;

            if (!UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(companyDefaultAccountType))
            {
                return false;
            }

            return recordId == UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[companyDefaultAccountType];
        }

        /// <summary>
        /// Sums current balance, opening balance and pre-activity over the listed trade accounts
        /// found in the cache, sign-corrected per account; accounts not cached are skipped. For a
        /// foreign account with a cached exchange account, that account's amounts are added too,
        /// and one pair is recorded under the mapped currency ID: own balance, then own plus
        /// exchange. Example: own 80 and exchange 5 add 85 to the totals and record (80, 85).
        /// </summary>
        private List<KeyValuePair<int, Tuple<decimal,decimal>>> GetBalancesFromTradeAccounts(IList<int> accounList, out decimal openBalance, out decimal currentBalance, out decimal preActivity)
        {
            var currencyBalances = new List<KeyValuePair<int, Tuple<decimal, decimal>>>();
            openBalance = 0;
            currentBalance = 0;
            preActivity = 0;

            foreach (int recordId in accounList)
            {
                if (_foreignTradeCreditorsDebtorsAccountDataMap.ContainsKey(recordId))
                {
                    PrmDataRow accountRow = _foreignTradeCreditorsDebtorsAccountDataMap[recordId];

                    bool isCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)accountRow[FLAGS], 0, 1) == 1;

                    decimal currBalance = InvertAmountForCreditAccount(isCreditAccount,accountRow[CURR_BAL]);
                    decimal openingBalance = InvertAmountForCreditAccount(isCreditAccount,accountRow[BEGIN_BAL]);
                    decimal preAct = InvertAmountForCreditAccount(isCreditAccount,accountRow[PRE_ACTIVITY]);

                    currentBalance += currBalance;
                    openBalance += openingBalance;
                    preActivity += preAct;

                    int? currencyId = (int?)accountRow[CURRENCY_FK];

                    // Accounts with no currency or the local currency add only to the totals and
                    // record no pair.
                    if (currencyId != null && currencyId != UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
                    {
                        var currExchAcctId = (int?)accountRow[CURR_EXCH_ACCT];
                        if (null != currExchAcctId)
                        {
                            if (_currencyExchangeAccountDataMap.ContainsKey((int)currExchAcctId))
                            {
                                PrmDataRow currencyExchAccRow = _currencyExchangeAccountDataMap[(int)currExchAcctId];
                                bool isCurrExchAcctCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)currencyExchAccRow[FLAGS], 0, 1) == 1;

                                decimal exchAccCurrBalance = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount,currencyExchAccRow[CURR_BAL]);
                                decimal exchAccBalance = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount,currencyExchAccRow[BEGIN_BAL]);
                                decimal exchAccPreAct = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount,currencyExchAccRow[PRE_ACTIVITY]);

                                currentBalance += exchAccCurrBalance;
                                openBalance += exchAccBalance;
                                preActivity += exchAccPreAct;

                                currencyBalances.Add(new KeyValuePair<int, Tuple<decimal, decimal>>(UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper((int)currencyId).Id, new Tuple<decimal, decimal>(currBalance, currBalance + exchAccCurrBalance)));
                            }
                        }
                    }
                }
            }

            return currencyBalances;
        }

        /// <summary>
        /// Builds a 2 x 13 grid of summed net activity per year pass and period, including the 13th
        /// period at index 12, over the cached trade accounts and their exchange accounts. The
        /// opening balance adjustments are totalled into openBalanceAdjustment.
        /// InsertActivitiesAndBudgets adds cell [i, j] to the control account's month.
        /// </summary>
        private decimal[,] GetNetActivityFromTradeAccounts(IList<int> accounList, out decimal openBalanceAdjustment)
        {
            var tradeNetActivity = new decimal[2, 13];
            openBalanceAdjustment = 0;
            foreach (int recordId in accounList)
            {
                if (_foreignTradeCreditorsDebtorsAccountDataMap.ContainsKey(recordId))
                {
                    PrmDataRow accountRow = _foreignTradeCreditorsDebtorsAccountDataMap[recordId];

                    bool isCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)accountRow[FLAGS], 0, 1) == 1;

                    var openBalanceAdj = InvertAmountForCreditAccount(isCreditAccount,accountRow[OPEN_BAL_ADJ]);
                    openBalanceAdjustment += openBalanceAdj;

                    // Exchange account normalised balance adjustment
                    PrmDataRow currencyExchAccRow = null;
                    bool isCurrExchAcctCreditAccount = false;
                    var currExchAcctId = (int?)accountRow[CURR_EXCH_ACCT];
                    if (currExchAcctId != null)
                    {
                        if (_currencyExchangeAccountDataMap.ContainsKey((int)currExchAcctId))
                        {
                            currencyExchAccRow = _currencyExchangeAccountDataMap[(int)currExchAcctId];
                            isCurrExchAcctCreditAccount = PrmDataUtility.IntFromBitArray((BitArray)currencyExchAccRow[FLAGS], 0, 1) == 1;
                            openBalanceAdj = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount, currencyExchAccRow[OPEN_BAL_ADJ]);
                            openBalanceAdjustment += openBalanceAdj;
                        }
                    }

                    for (int i = 0; i <= 1; i++)
                    {
                        for (int j = 0; j <= 12; j++)
                        {
                            decimal currActivity = InvertAmountForCreditAccount(isCreditAccount,accountRow[NET_ACTIVITY(i, j)]);

                            tradeNetActivity[i, j] += currActivity;

                            if (currencyExchAccRow != null)
                            {
                                currActivity = InvertAmountForCreditAccount(isCurrExchAcctCreditAccount, currencyExchAccRow[NET_ACTIVITY(i, j)]);

                                tradeNetActivity[i, j] += currActivity;    
                            }
                        }
                    }
                }
            }

            return tradeNetActivity;
        }

        /// <summary>
        /// Unboxes the stored value and negates it for credit accounts, e.g. 150 becomes -150. The
        /// cast needs a boxed decimal; a null or another numeric type throws.
        /// </summary>
        private static decimal InvertAmountForCreditAccount(bool isCreditAccount, object amount)
        {
            var decimalAmount = (decimal) amount;
            return isCreditAccount ? -decimalAmount : decimalAmount;
        }

        /// <summary>
        /// The base is disposed first. The adapters are released only on an explicit Dispose, not
        /// during finalisation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // dispose base class .
            base.Dispose(disposing);

            if (!disposing) return;

            _accountsTableAdapter.Dispose();
            _accountBalanceTableAdapter.Dispose();
            _accountBalanceForeignTableAdapter.Dispose();
            _accountActivitiesTableAdapter.Dispose();
            _accountBudgetsTableAdapter.Dispose();
            _accountBankDetailTableAdaptor.Dispose();
            _bankingDetailsTableAdapter.Dispose();
            _companyDefaultAccountTableAdapter.Dispose();
            _acctRegisterTableAdapter.Dispose();
        }
    }
}
