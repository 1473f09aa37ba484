/*
 * Migrates legacy job history rows into the destination JobBudget, JobBalance and JobRegister
 * tables, handling each source row once. For each row it resolves the account, negates amounts for
 * credit accounts and replaces out-of-range balances with zero. It writes a budget row for every
 * row, and balance and register rows only for account types 4, 5, 6, 8 and 9. Register data is one
 * optional prior-balance row plus 24 monthly rows built from two sets of period totals. Each
 * balance and register amount is also added into every ancestor job found through the Job table's
 * ParentPtr chain. Two caches map ancestor keys to inserted RecordIDs, so repeated contributions
 * update an existing row instead of adding a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class JobHistTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// All three adapters are bound in the constructor to the step's destination connection and
        /// are disposed with the step.
        /// </summary>
        private readonly DataSets.JobBudgetDataSetTableAdapters.JobBudgetTableAdapter _jobBudgetTableAdapter;
        private readonly DataSets.JobRegisterDataSetTableAdapters.JobRegisterTableAdapter _jobRegisterTableAdapter;
        private readonly DataSets.JobBalanceDataSetTableAdapters.JobBalanceTableAdapter _jobBalanceTableAdapter;
        private readonly ISuperFile _superFile;
        /// <summary>
        /// Column names read from the legacy job rows; TOTAL_BALANCE is the prefix of indexed
        /// columns such as totalBalance(1)(4).
        /// </summary>
        private const string ACCOUNT_PTR = "accountPtr";
        private const string OPEN_BALANCE = "openBalance";
        private const string PREBALANCE = "preBalance";
        private const string CURRENT_BALANCE = "currentBalance";
        private const string BUDGET = "budget";
        private const string JOB_PTR = "jobPtr";
        private const string CAF = "caf";
        private const string TOTAL_BALANCE = "totalBalance";

        public JobHistTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superfile)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // Binding the adapters to DestDbCeConnection sends their inserts to the same database
            // that the raw SQL helpers below read and update, so ancestor updates see rows
            // inserted earlier in the run.
            _jobBudgetTableAdapter = new DataSets.JobBudgetDataSetTableAdapters.JobBudgetTableAdapter { Connection = DestDbCeConnection };
            _jobRegisterTableAdapter = new DataSets.JobRegisterDataSetTableAdapters.JobRegisterTableAdapter { Connection = DestDbCeConnection };
            _jobBalanceTableAdapter = new DataSets.JobBalanceDataSetTableAdapters.JobBalanceTableAdapter { Connection = DestDbCeConnection };

            _superFile = superfile;
            EventDetails.StepDescription = "Job History Table";
        }

        protected override void Migrate()
        {
            var stepCounter = 0;

            // The Accn file is opened only to learn which accounts are credit-type, and it stays
            // open until the whole job loop below has finished.
            using (var acctTbl = new PrmTableDataAccessor(eFileID.Accn, _superFile))
            {
                // These two values decide the year and month written on every register row below.
                int currYear = UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
                int lastMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;

                var accountIsCreditTypeDict = new Dictionary<int, bool>();
                foreach (PrmDataRow acctRow in acctTbl.DataRows)
                {
                    int id = (int)acctRow[REC_ID];
                    // Bit 0 of the caf bit array, read as a one-bit integer, marks a credit
                    // account; Add throws if the Accn file repeats a record ID.
                    bool isCredit = PrmDataUtility.IntFromBitArray((BitArray)acctRow[CAF], 0, 1) == 1;
                    accountIsCreditTypeDict.Add(id, isCredit);
                }

                // The shared precision/scale map is cleared before GetDecimalColumnPrecScale is
                // called for the four JobBudget decimal columns, and ranges maps each column to
                // the "JobBudget-<column>" key later passed to ValidateDecimalRange.
                UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
                var columnNames = new[] { "OpeningBalance", "PreBalance", "CurrentBalance", "Budget" };
                var ranges = new Dictionary<string, string>();
                foreach (var columnName in columnNames)
                {
                    UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "JobBudget", columnName);
                    var rangeKey = $"{"JobBudget"}-{columnName}";
                    ranges.Add(columnName, rangeKey);
                }

                // The parent map and both caches live for the whole loop, so contributions from
                // different source rows to the same ancestor accumulate; balance keys are
                // "parent-account" and register keys append "-year-month".
                var jobIdParentList = GetJobIdParentList();
                var registerIdCache = new Dictionary<string, int>();
                var balanceIdCache = new Dictionary<string, int>();
                foreach (var row in PrmTableAccessor.DataRows)
                {
                    int accountId = (int)row[ACCOUNT_PTR];
                    // Every later lookup and insert uses the ID returned by GetArlAccount, not the
                    // raw accountPtr.
                    accountId = GetArlAccount(accountId);
                    // An account missing from the Accn map counts as non-credit, so its amounts
                    // keep their sign.
                    bool isCreditAccount = accountIsCreditTypeDict.ContainsKey(accountId) && accountIsCreditTypeDict[accountId];
                    var openBalance = InvertAmountForCreditAccount(isCreditAccount, (decimal)row[OPEN_BALANCE]);
                    var preBalance = InvertAmountForCreditAccount(isCreditAccount, (decimal)row[PREBALANCE]);
                    var currentBalance = InvertAmountForCreditAccount(isCreditAccount, (decimal)row[CURRENT_BALANCE]);
                    var budget = InvertAmountForCreditAccount(isCreditAccount, (decimal)row[BUDGET]);
                    int jobId = (int)row[JOB_PTR];
                    int recId = (int)row[REC_ID];

                    // The type is read from the destination Account table with one query per
                    // source row; a missing or null type gives 0, which CanMigrateJob rejects, so
                    // such rows get only a budget row.
                    int accountType = GetAccountType(accountId);

                    // The zeroed value is what gets inserted and rolled up, so when both
                    // openBalance and currentBalance are zeroed the balance roll-up below is
                    // skipped.
                    if (!UpgradeLogging.ValidateDecimalRange(ranges["OpeningBalance"], openBalance))
                    {
                        openBalance = 0;
                        UpgradeLogging.WarningList.Add($"JobBudget: {recId.ToString()} - openBalance is out of range. Set to 0.");
                    }

                    if (!UpgradeLogging.ValidateDecimalRange(ranges["CurrentBalance"], currentBalance))
                    {
                        currentBalance = 0;
                        UpgradeLogging.WarningList.Add($"JobBudget: {recId.ToString()} - currentBalance is out of range. Set to 0.");
                    }

                    if (!UpgradeLogging.ValidateDecimalRange(ranges["Budget"], budget))
                    {
                        budget = 0;
                        UpgradeLogging.WarningList.Add($"JobBudget: {recId.ToString()} - budget is out of range. Set to 0.");
                    }

                    // The budget row is written for every source row, whatever its account type.
                    _jobBudgetTableAdapter.Insert(jobId, accountId, budget);
                    if (CanMigrateJob(accountType))
                    {
                        // A balance row carries only open and current balance; preBalance goes to
                        // the register instead.
                        _jobBalanceTableAdapter.Insert(jobId, accountId, openBalance, currentBalance);
                    }

                    //handle job summarization - update parent balances
                    if (jobIdParentList.Count > 0 && CanMigrateJob(accountType))
                    {
                        // Zero balances are not rolled up, which avoids creating empty parent
                        // rows. Parent rows are written only for account types the child itself
                        // receives.
                        if (openBalance != 0.0m || currentBalance != 0.0m)
                        {
                            // Walks from the job up to its root, stopping at the first job with no
                            // ParentPtr entry; for example job 7 with parent 3 and grandparent 1
                            // adds its amounts to rows for 3 and then 1, then stops because 1 has
                            // no entry.
                            var tmpJobId = jobId;
                            while (jobIdParentList.ContainsKey(tmpJobId))
                            {
                                var jobParent = jobIdParentList[tmpJobId];
                                string cacheKey = string.Concat(jobParent, "-", accountId);

                                // The cache only knows ancestor rows inserted by this loop, so the
                                // first contribution for a key inserts a row and stores its
                                // RecordID, and later contributions are added onto it.
                                if (balanceIdCache.ContainsKey(cacheKey))
                                {
                                    var existingId = balanceIdCache[cacheKey];
                                    UpdateExistingJobBalanceRow(existingId, openBalance, currentBalance);
                                }
                                else
                                {
                                    int jobBalanceId = InsertNewJobBalanceRow(jobParent, accountId,
                                        openBalance, currentBalance);
                                    balanceIdCache.Add(cacheKey, jobBalanceId);
                                }
                                tmpJobId = jobParent;
                            }
                        }
                    }

                    if (CanMigrateJob(accountType))
                    {
                        // A nonzero preBalance becomes one register row for month lastMonth of
                        // currYear - 2; with lastMonth 6 the monthly rows below run from month 7
                        // of currYear - 2 to month 6 of currYear, so this row sits just before
                        // them and no monthly row shares its year-month cache key.
                        if (preBalance != 0.0m)
                        {
                            var year = currYear - 2;
                            var currentMonth = lastMonth;
                            var pl0Income = 0.0m;
                            var pl0Cost = 0.0m;
                            var pl0Expense = 0.0m;

                            // Account type picks which single amount column receives preBalance;
                            // the 13th-period columns stay zero on this row.
                            switch (accountType)
                            {
                                case 5:
                                    // Cost
                                    pl0Cost = preBalance;
                                    break;
                                case 6:
                                case 9:
                                    // Expense, RetainedExpense
                                    pl0Expense = preBalance;
                                    break;
                                case 4:
                                case 8:
                                    // Income, RetainedIncome
                                    pl0Income = preBalance;
                                    break;
                            }

                            _jobRegisterTableAdapter.Insert(jobId,
                                accountId,
                                year,
                                currentMonth,
                                pl0Income,
                                pl0Cost,
                                pl0Expense,
                                0.0m,
                                0.0m,
                                0.0m);

                            //handle job summarization
                            var jobTmpId = jobId;
                            // Same ancestor walk as the balance roll-up, but the key includes year
                            // and month so each period gets its own ancestor row.
                            while (jobIdParentList.TryGetValue(jobTmpId, out var jobParent))
                            {
                                string cacheKey = string.Concat(jobParent, "-", accountId, "-", year, "-", currentMonth);

                                if (registerIdCache.TryGetValue(cacheKey, out var existingId))
                                {
                                    UpdateExistingJobRegisterRow(existingId, pl0Income, pl0Cost, pl0Expense, 0.0m, 0.0m, 0.0m);
                                }
                                else
                                {
                                    int jobRegisterId = InsertNewJobRegisterRow(jobParent, accountId,
                                        year, currentMonth,
                                        pl0Income, pl0Cost, pl0Expense,
                                        0.0m, 0.0m, 0.0m);
                                    registerIdCache.Add(cacheKey, jobRegisterId);
                                }

                                jobTmpId = jobParent;
                            }
                        }

                        // Slots 0–11 hold the month being written, and slot 12 holds the
                        // 13th-period total, filled only when counter reaches 11.
                        var totalBalance = new decimal[13];
                        for (int style = 0; style <= 1; style++)
                        {
                            // Style 0 reads the totalBalance(0)(n) columns for the twelve months
                            // ending at month lastMonth of currYear - 1, and style 1 reads the
                            // totalBalance(1)(n) columns for the twelve months ending at month
                            // lastMonth of currYear.
                            var startYear = (style == 0) ? currYear - 1 : currYear;

                            for (int counter = 0; counter < 12; counter++)
                            {
                                var orderType = "(" + style + ")" + "(" + counter + ")";

                                // The column name is built as totalBalance(style)(counter), and
                                // the amount is negated for credit accounts like the other
                                // balances.
                                totalBalance[counter] = InvertAmountForCreditAccount(isCreditAccount, (decimal)row[TOTAL_BALANCE + orderType]);
                                if (counter == 11)
                                {
                                    // if last one, get the 13th period balance as well
                                    totalBalance[12] = InvertAmountForCreditAccount(isCreditAccount, (decimal)row["totalBalance(" + style + ")" + "(12)"]);
                                }

                                if (counter < 12)
                                {
                                    // Counter 0 is the month after lastMonth and counter 11 is
                                    // lastMonth itself; with lastMonth 6, counter 0 gives
                                    // (6+0)%12+1 = 7, counter 5 gives 12, counter 6 gives 1 and
                                    // counter 11 gives 6.
                                    int currentMonth = (lastMonth + counter) % 12 + 1;
                                    // Months after lastMonth fall in the year before startYear:
                                    // with lastMonth 6, months 7–12 get startYear - 1 and months
                                    // 1–6 get startYear, while with lastMonth 12 no month exceeds
                                    // it, so all twelve get startYear.
                                    var year = currentMonth > lastMonth
                                        ? startYear - 1
                                        : startYear;

                                    var pl0Income = 0.0m;
                                    var pl0Cost = 0.0m;
                                    var pl0Expense = 0.0m;

                                    var pl0Income13 = 0.0m;
                                    var pl0Cost13 = 0.0m;
                                    var pl0Expense13 = 0.0m;

                                    // The 13th-period amounts are set only on the counter 11 row,
                                    // which is month lastMonth, so they land on the final month of
                                    // each twelve-month run.
                                    switch (accountType)
                                    {
                                        case 5:
                                            // Cost
                                            pl0Cost = totalBalance[counter];
                                            pl0Cost13 = (counter == 11) ? totalBalance[12] : 0.0m;
                                            break;
                                        case 6:
                                        case 9:
                                            // Expense, RetainedExpense
                                            pl0Expense = totalBalance[counter];
                                            pl0Expense13 = (counter == 11) ? totalBalance[12] : 0.0m;
                                            break;
                                        case 4:
                                        case 8:
                                            // Income, RetainedIncome
                                            pl0Income = totalBalance[counter];
                                            pl0Income13 = (counter == 11) ? totalBalance[12] : 0.0m;
                                            break;
                                        default:
                                            UpgradeLogging.WarningList.Add($"AccountId: {accountId} - AccountType not in list: {accountType.ToString()}");
                                            break;
                                    }

                                    // All 24 monthly rows are inserted even when their amounts are
                                    // zero, unlike the preBalance row.
                                    _jobRegisterTableAdapter.Insert(jobId, accountId, year,
                                        currentMonth, pl0Income, pl0Cost, pl0Expense,
                                        pl0Income13, pl0Cost13, pl0Expense13);

                                    //handle job summarization
                                    if (jobIdParentList.Count > 0)
                                    {
                                        var jobTmpId = jobId;
                                        // Each ancestor gets its own row per account, year and
                                        // month, created on first contribution and summed into
                                        // afterwards.
                                        while (jobIdParentList.ContainsKey(jobTmpId))
                                        {
                                            var jobParent = jobIdParentList[jobTmpId];
                                            string cacheKey = string.Concat(jobParent, "-", accountId, "-", year, "-", currentMonth);
                                            if (registerIdCache.ContainsKey(cacheKey))
                                            {
                                                var existingId = registerIdCache[cacheKey];
                                                UpdateExistingJobRegisterRow(existingId,
                                                    pl0Income, pl0Cost, pl0Expense,
                                                    pl0Income13, pl0Cost13, pl0Expense13);
                                            }
                                            else
                                            {
                                                int jobRegisterId = InsertNewJobRegisterRow(jobParent, accountId,
                                                    year, currentMonth,
                                                    pl0Income, pl0Cost, pl0Expense,
                                                    pl0Income13, pl0Cost13, pl0Expense13);
                                                registerIdCache.Add(cacheKey, jobRegisterId);
                                            }
                                            jobTmpId = jobParent;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Progress advances once per source row, after all of that row's budget,
                    // balance and register writes.
                    stepCounter++;
                    EventDetails.CurrentStepItemNumber = stepCounter;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// These five types are the ones the switches above map to the income, cost or expense
        /// columns.
        /// </summary>
        private static bool CanMigrateJob(int type)
        {
            //store only IsRevenue, IsExpense, IsCost, IsRetainRevenue, IsRetainExpense account types
            return ((5 == type) || (6 == type) ||
                    (9 == type) || (4 == type) ||
                    (8 == type));
        }

        /// <summary>
        /// Example: a credit account's 150.00 becomes -150.00; zero stays zero, so the zero checks
        /// in Migrate are unaffected by the sign.
        /// </summary>
        private static decimal InvertAmountForCreditAccount(bool isCreditAccount, decimal amount)
        {
            // negate the amount only for credit accounts; otherwise return amount as it is.
            return isCreditAccount ? -amount : amount;
        }

        private int GetAccountType(int acctId)
        {
            // The account ID is an int formatted directly into the SQL text; a null or DBNull
            // result maps to type 0.
            var sql = $"SELECT AcctType FROM Account WHERE RecordID={acctId}";
            var acctType = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sql);
            if ((acctType == null) || (DBNull.Value == acctType))
                return 0;
            return Convert.ToInt32(acctType);
        }

        private Dictionary<int, int> GetJobIdParentList()
        {
            // Only jobs with a non-null ParentPtr enter the child-to-parent map, so a job absent
            // from it is a root and ends every ancestor walk; Add throws if the result repeats a
            // RecordID.
            var jobIdParentList = new Dictionary<int, int>();
            var sql = $"SELECT RecordID, ParentPtr FROM Job";
            DataSet dataSet = GetData(DestDbCeConnection, sql);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                var dataRows = dataSet.Tables[0].Select();
                foreach (var dataRow in dataRows)
                {
                    int recId = (int)dataRow[0];
                    object numVal = dataRow[1];
                    if (!Convert.IsDBNull(numVal))
                        jobIdParentList.Add(recId, Convert.ToInt32(numVal));
                }
            }
            return jobIdParentList.Count > 0 ? jobIdParentList : new Dictionary<int, int>();
        }

        /// <summary>
        /// jobId here receives a JobBalance RecordID from the balance cache, not a job ID. The
        /// method reads the row's current values, adds the new contribution and writes the sums
        /// back, so an existing 100.00 plus a contribution of -40.00 is stored as 60.00.
        /// </summary>
        private void UpdateExistingJobBalanceRow(int jobId, decimal openBalance, decimal currentBalance)
        {
            var sqlGet = $"SELECT OpeningBalance, CurrentBalance FROM JobBalance WHERE RecordID={jobId}";
            DataSet dataSet = GetData(DestDbCeConnection, sqlGet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                openBalance += (decimal)dataSet.Tables[0].Rows[0][0];
                currentBalance += (decimal)dataSet.Tables[0].Rows[0][1];
            }
            // Decimals are placed into the SQL as text through the invariant culture's formatting.
            var sqlUpdate = $"UPDATE JobBalance SET " +
                            $"{"OpeningBalance"}={openBalance.ToString(CultureInfo.InvariantCulture)}, " +
                            $"{"CurrentBalance"}={currentBalance.ToString(CultureInfo.InvariantCulture)} " +
                            $"WHERE RecordID={jobId}";
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sqlUpdate);
        }

        /// <summary>
        /// Inserts an ancestor balance row that starts with the contribution's values and returns
        /// the value from SelectIdentity, which the caller caches and later passes to
        /// UpdateExistingJobBalanceRow. Invariant-culture formatting keeps '.' as the decimal point
        /// in the SQL text.
        /// </summary>
        private int InsertNewJobBalanceRow(int jobId, int accId, decimal openBalance, decimal currentBalance)
        {
            var sqlInsert = $"INSERT into JobBalance (JobId, AccountId, OpeningBalance, CurrentBalance) " +
                            $"VALUES ({jobId}, {accId}, {openBalance.ToString(CultureInfo.InvariantCulture)}, {currentBalance.ToString(CultureInfo.InvariantCulture)})";
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sqlInsert);
            return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Uses the same read, add and write-back steps as UpdateExistingJobBalanceRow, across the
        /// six register amount columns; jobId again receives a JobRegister RecordID from the
        /// register cache.
        /// </summary>
        private void UpdateExistingJobRegisterRow(int jobId,
                                                decimal income, decimal cost, decimal expense,
                                                decimal income13, decimal cost13, decimal expense13)
        {
            var sqlGet = $"SELECT Income, Cost, Expense, Income13Period, Cost13Period, Expense13Period " +
                         $"FROM JobRegister WHERE RecordID={jobId}";
            DataSet dataSet = GetData(DestDbCeConnection, sqlGet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                income += (decimal)dataSet.Tables[0].Rows[0][0];
                cost += (decimal)dataSet.Tables[0].Rows[0][1];
                expense += (decimal)dataSet.Tables[0].Rows[0][2];
                income13 += (decimal)dataSet.Tables[0].Rows[0][3];
                cost13 += (decimal)dataSet.Tables[0].Rows[0][4];
                expense13 += (decimal)dataSet.Tables[0].Rows[0][5];
            }
            var sqlUpdate = $"UPDATE JobRegister SET " +
                            $"{"Income"}={income.ToString(CultureInfo.InvariantCulture)}, " +
                            $"{"Cost"}={cost.ToString(CultureInfo.InvariantCulture)}, " +
                            $"{"Expense"}={expense.ToString(CultureInfo.InvariantCulture)}, " +
                            $"{"Income13Period"}={income13.ToString(CultureInfo.InvariantCulture)}, " +
                            $"{"Cost13Period"}={cost13.ToString(CultureInfo.InvariantCulture)}, " +
                            $"{"Expense13Period"}={expense13.ToString(CultureInfo.InvariantCulture)} " +
                            $"WHERE RecordID={jobId}";
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sqlUpdate);
        }

        /// <summary>
        /// Year and month are written exactly as the caller built them, so the inserted row matches
        /// the year-month part of the cache key it is stored under.
        /// </summary>
        private int InsertNewJobRegisterRow(int jobId, int accId, int year, int month,
                                            decimal income, decimal cost, decimal expense,
                                            decimal income13, decimal cost13, decimal expense13)
        {
            var sqlInsert = $"INSERT into JobRegister " +
                            $"(JobId, AccountId, Year, Month, Income, Cost, Expense, Income13Period, Cost13Period, Expense13Period) " +
                            $"VALUES ({jobId}, {accId}, {year}, {month}, {income.ToString(CultureInfo.InvariantCulture)}, {cost.ToString(CultureInfo.InvariantCulture)}, {expense.ToString(CultureInfo.InvariantCulture)}, {income13.ToString(CultureInfo.InvariantCulture)}, {cost13.ToString(CultureInfo.InvariantCulture)}, {expense13.ToString(CultureInfo.InvariantCulture)})";
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sqlInsert);
            return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// The base class is disposed first, then the three adapters, which are released only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _jobBudgetTableAdapter.Dispose();
                _jobRegisterTableAdapter.Dispose();
                _jobBalanceTableAdapter.Dispose();
            }
        }
    }
}
