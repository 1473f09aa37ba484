/*
 * Converts a group of legacy cash-transaction rows into one journal transaction header row and its
 * journal line rows, then inserts them through table adapters on a shared SQL CE connection.
 * InitialiseTask must run first: it gives the connection to the memo reader and both adapters,
 * attaches fresh in-memory tables, loads the static cash-to-job map and builds the helper used for
 * the currency check. The public MigrateJournalTransaction checks the group's first row, builds
 * the header from the line-0 row and one or more lines per cash row, splitting job-mapped
 * pay-employee rows across their jobs, and PersistEvent writes the header before the lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// A migration task responsible for migrating all historic Journal transaction data to the new Event Stored table structure
    /// ie. To migrate records defined in the old Cash Transaction table and generate new records for the new Journal Transaction and
    /// Journal Line database tables.
    /// </summary>
    public class JournalTransactionMigrationTask : IMigrationTask, IDisposable
    {
        /// <summary>
        /// Maps a cash record id to its job allocations. Because it is static, every instance
        /// shares it, and any instance that runs InitialiseTask replaces it for all of them.
        /// </summary>
        private static Dictionary<int, List<JCashRecordMap>> _cashJobMap;
        /// <summary>
        /// Cached size of the map. When it is zero, GetJobListFromCashId returns null without
        /// looking up the key.
        /// </summary>
        private static int _cashJobMapCount;
        /// <summary>
        /// Reads memo text for header and line descriptions. This task owns it and disposes it.
        /// </summary>
        private readonly MemoData _memoData;
        private SqlCeConnection _sqlConnection;
        private CashTransactionTaskHelper _cashTransactionTaskHelper;
        private readonly DataSets.JournalTransactionDataSetTableAdapters.JournalTransactionTableAdapter _journalTransactionTableAdapter;
        private readonly DataSets.JournalLineDataSetTableAdapters.JournalLineTableAdapter _journalLineTableAdapter;
        private bool _disposed;
        private CurrencyTagDataSet.CurrencyTagDataTable _currencyTagDataTable;
        /// <summary>
        /// These handles hold the in-memory tables that new rows are created from. PersistEvent
        /// adds the rows to these tables before the adapters update them.
        /// </summary>
        private readonly DisposableHandle<JournalTransactionDataSet.JournalTransactionDataTable> _journalTableHandle = new DisposableHandle<JournalTransactionDataSet.JournalTransactionDataTable>();
        private readonly DisposableHandle<JournalLineDataSet.JournalLineDataTable> _journalLineTableHandle = new DisposableHandle<JournalLineDataSet.JournalLineDataTable>();

        /// <summary>
        /// The adapters have no connection yet, so InitialiseTask must be called before any
        /// migration.
        /// </summary>
        public JournalTransactionMigrationTask()
        {
            _memoData = new MemoData();
            _journalTransactionTableAdapter = new DataSets.JournalTransactionDataSetTableAdapters.JournalTransactionTableAdapter();
            _journalLineTableAdapter = new DataSets.JournalLineDataSetTableAdapters.JournalLineTableAdapter();
        }

        /// <summary>
        /// Initialise the data readers/adapters used during conversion for temp data sets
        /// </summary>
        /// <param name="dbConnection"></param>
        public void InitialiseTask(SqlCeConnection dbConnection)
        {
            _memoData.InitialiseConnection(dbConnection);
            _sqlConnection = dbConnection;
            _journalTransactionTableAdapter.Connection = _sqlConnection;
            _journalLineTableAdapter.Connection = _sqlConnection;
            _journalTableHandle.Attach(new JournalTransactionDataSet.JournalTransactionDataTable());
            _journalLineTableHandle.Attach(new JournalLineDataSet.JournalLineDataTable());

            // MigrateJournalTransaction relies on both the job map and the helper, so both must be
            // set up here before it runs.
            GetCJobMap();
            _cashTransactionTaskHelper = new CashTransactionTaskHelper(_sqlConnection);
        }

        #region Job Mapping from Cash.RecordId

        /// <summary>
        /// Get a map of Job's by RecordId
        /// </summary>
        protected void GetCJobMap()
        {
            _cashJobMap = UpgradeVersionLegacyToV1Helper.GetCashJobMap();
            _cashJobMapCount = _cashJobMap.Count;
        }

        /// <summary>
        /// Returns the job allocations for a cash record, or null when the id is null, the map is
        /// empty or the id has no entry. Callers treat null as a row that is not split by job.
        /// </summary>
        protected IEnumerable<JCashRecordMap> GetJobListFromCashId(int? cashId)
        {
            if (cashId.HasValue && 0 < _cashJobMapCount)
            {
                if (!_cashJobMap.ContainsKey(cashId.Value))
                {
                    return null;
                }

                return _cashJobMap[cashId.Value];
            }

            return null;
        }

        #endregion Job Mapping from Cash.RecordId

        #region Journal.Transaction Migration

        /// <summary>
        /// Determines whether ot not we are able to migrate the old Cash transaction record to the new journal store
        /// Since only transactions that originate from the windows listed are legacy Journals.
        /// </summary>
        /// <param name="transactionLine"></param>
        /// <returns></returns>
        public bool CanMigrate(CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            // The entry window is cast to the enum and must be one of the listed values. The
            // public MigrateJournalTransaction applies this test only to the first row of a set,
            // so later rows, such as the PayEmployee rows handled there, are not checked against
            // this list.
            var window = (PremierWindowOwner)transactionLine.EntryWindow;
            return window == PremierWindowOwner.GeneralJournal
                    || window == PremierWindowOwner.QuoteGeneralJournal
                    || window == PremierWindowOwner.RECGeneralJournal
                    || window == PremierWindowOwner.WEBGeneralJournal
                    || window == PremierWindowOwner.GJEntry
                    || window == PremierWindowOwner.Invoice
                    || window == PremierWindowOwner.Quote
                    || window == PremierWindowOwner.InvoiceToJob
                    || window == PremierWindowOwner.QuoteToJob

                    || window == PremierWindowOwner.FinanceCharge
                    || window == PremierWindowOwner.Recurring
                    || window == PremierWindowOwner.CashTransfer
                    || window == PremierWindowOwner.Depreciation
                    
                    || window == PremierWindowOwner.WriteOff
                    || window == PremierWindowOwner.PayrollAdjustments
                    || window == PremierWindowOwner.Mobile
                    || window == PremierWindowOwner.ChequePrint;
        }

        /// <summary>
        /// Migrates a set of CashTransactionRow elements that represent a transaction and related lines to a new Journal Table row
        /// </summary>
        /// <param name="transactionLine">The Cash transaction record containing both the transaction details and lines</param>
        /// <param name="businessEventId">If not null, this is the value passed in to represent the row relationship to a full business event in the v1 events store</param>
        /// <param name="jounalTransactionTable">The Data table that will hold zero or one Journal records --- As batch process must be ran</param>
        /// <returns>A row of the new Journal table - must be persisted by Update on the Table Adapter to add the record in the database</returns>
        private JournalTransactionDataSet.JournalTransactionRow MigrateJournalTransaction(
            CashTransactionDataSet.CashTransactionRow transactionLine, int? businessEventId, JournalTransactionDataSet.JournalTransactionDataTable jounalTransactionTable)
        {
            // The new row is only created from the table, not added to it; PersistEvent adds and
            // inserts it. When businessEventId is null, the BusinessEventId column is left unset.
            var jtrow = jounalTransactionTable.NewJournalTransactionRow();

            if (businessEventId != null)
            {
                jtrow.BusinessEventId = businessEventId.Value;
            }

            jtrow.DateOccurred = transactionLine.TransDate;
            jtrow.DatePosted = transactionLine.EntryDateTime;
            jtrow.JournalType = (int)transactionLine.SourceJournal;
            // Only period 13 sets the flag; for example, ThePeriod 12 gives false.
            jtrow.Is13Period = transactionLine.ThePeriod == 13;
            jtrow.Status = 0;

            if (!transactionLine.IsMemoRecordIdNull())
            {
                jtrow.Description = _memoData.GetMemo1(transactionLine.MemoRecordId);
            }

            jtrow.EventIdentifier = transactionLine.IdNumber;
            // Foreign currency fields are filled only when the tag exists and its currency is not
            // the local one. Otherwise GetForeignCurrencyTag returns null and the fields stay
            // unset.
            if (!transactionLine.IsCurrencyTagRecordIdNull())
            {
                var forReferenceTag = GetForeignCurrencyTag(transactionLine.CurrencyTagRecordId);
                if (forReferenceTag != null)
                {
                    var forCurr = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper(forReferenceTag.CurrencyRecordId);
                    jtrow.ForeignCurrencyId = forCurr.Id;
                    jtrow.ForeignCurrencyCode = forCurr.Code;
                }
            }
            // User, session and audit time come from the current migration run, not from the
            // legacy row.
            var userSessionMigrationContext = UserSessionMigrationContext.GetInstance();
            jtrow.UserId = userSessionMigrationContext.CurrentUserId;
            jtrow.SessionId = userSessionMigrationContext.CurrentSessionId;
            jtrow.AuditDateOccurred = DateUtility.NowForServices();
            jtrow.AuditOperationType = 1;
            jtrow.RowIntegrity = new byte[0];

            return jtrow;
        }

        /// <summary>
        /// Maps a Cash Transaction Line over to a new Journal Line
        /// </summary>
        /// <param name="journalTransactionRow"></param>
        /// <param name="transactionLine"></param>
        /// <param name="remainAmount"></param>
        /// <param name="journalLineTable"></param>
        /// <param name="isDeductable"></param>
        /// <returns></returns>
        private JournalLineDataSet.JournalLineRow MigrateJournalLine(
            JournalTransactionDataSet.JournalTransactionRow journalTransactionRow,
            CashTransactionDataSet.CashTransactionRow transactionLine,
            decimal? remainAmount,
            JournalLineDataSet.JournalLineDataTable journalLineTable,
            bool isDeductable)
        {
            if (journalTransactionRow == null)
            {
                throw new HuxleyUpgraderException(ExceptionCodes.DataInvalidError, "Missing Journal Transaction Header Data");
            }

            // The credit flag is read from the Cf bit field, and any status of 1 or more counts as
            // cleared.
            var recordCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashFlagOptions.Credit);
            var cleared = transactionLine.Status >= 1;

            var jlrow = journalLineTable.NewJournalLineRow();
            if (!transactionLine.IsLineMemoRecordIdNull())
            {
                jlrow.Description = _memoData.GetMemo1(transactionLine.LineMemoRecordId);
            }
            // This copies the header's in-memory RecordID. PersistEvent overwrites it with the
            // identity read after the header insert.
            jlrow.JournalTransactionRecordId = journalTransactionRow.RecordID;

            if (!transactionLine.IsAccountRecordIdNull())
            {
                jlrow.AccountRecordId = transactionLine.AccountRecordId;
            }

            // With no remainder, the row's own amount is used. Otherwise the remainder's sign is
            // set from the deductable and credit flags, using the same rule the caller used to
            // build it. For example, a non-deductable debit row with a remainder of 30 gets an
            // amount of 30.
            jlrow.Amount = remainAmount == null
                               ? transactionLine.Amount
                               : isDeductable
                                     ? recordCredit ? remainAmount.Value : -remainAmount.Value
                                     : recordCredit ? -remainAmount.Value : remainAmount.Value;
            // Stored amounts are never negative: a negative value is negated and the credit flag
            // is toggled, so -25 on a credit row becomes 25 as a debit.
            if (jlrow.Amount < 0.0M)
            {
                recordCredit = !recordCredit;
                jlrow.Amount = -1 * jlrow.Amount;
            }

            jlrow.AmountForeign = transactionLine.AmountForeign;
            jlrow.IsCredit = recordCredit;

            // Only unsplit lines take the row's job; a remainder line is left without one.
            if (!transactionLine.IsJobRecordIdNull() && remainAmount == null)
            {
                jlrow.JobId = transactionLine.JobRecordId;
            }
            jlrow.Cleared = cleared;

            if (!transactionLine.IsReconDateNull())
            {
                jlrow.ReconciledDate = transactionLine.ReconDate;
            }

            return jlrow;
        }

        /// <summary>
        /// Maps a Cash Transaction Line over to a new Journal Line
        /// </summary>
        /// <param name="journalTransactionRow"></param>
        /// <param name="transactionLine"></param>
        /// <param name="jCashRecordMap"></param>
        /// <param name="quantity"></param>
        /// <param name="journalLineTable"></param>
        /// <param name="isDeductable"></param>
        /// <returns></returns>
        private JournalLineDataSet.JournalLineRow MigrateJournalLine(
            JournalTransactionDataSet.JournalTransactionRow journalTransactionRow,
            CashTransactionDataSet.CashTransactionRow transactionLine,
            JCashRecordMap jCashRecordMap,
            int quantity,
            JournalLineDataSet.JournalLineDataTable journalLineTable,
            bool isDeductable)
        {
            if (journalTransactionRow == null)
            {
                throw new HuxleyUpgraderException(ExceptionCodes.DataInvalidError, "Missing Journal Transaction Header Data");
            }

            var recordCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashFlagOptions.Credit);
            var cleared = transactionLine.Status >= 1;

            var jlrow = journalLineTable.NewJournalLineRow();
            if (!transactionLine.IsLineMemoRecordIdNull())
            {
                jlrow.Description = _memoData.GetMemo1(transactionLine.LineMemoRecordId);
            }
            jlrow.JournalTransactionRecordId = journalTransactionRow.RecordID;

            if (!transactionLine.IsAccountRecordIdNull())
            {
                jlrow.AccountRecordId = transactionLine.AccountRecordId;
            }

            // The line's amount is this job's allocation, signed by the same deductable and credit
            // rule and then made positive as in the other overload.
            jlrow.Amount = isDeductable
                               ? recordCredit ? jCashRecordMap.Amount : -jCashRecordMap.Amount
                               : recordCredit ? -jCashRecordMap.Amount : jCashRecordMap.Amount;
            if (jlrow.Amount < 0.0M)
            {
                recordCredit = !recordCredit;
                jlrow.Amount = -1*jlrow.Amount;
            }

            // The foreign amount is prorated by the allocation's share of the row amount: an
            // allocation of 40 out of 100 with a foreign amount of 80 gives 32. A zero row amount
            // would divide by zero, so the foreign amount is split evenly instead, and 90 over 3
            // jobs gives 30 each. Quantity is the job count and is at least 1, since this runs
            // inside the loop over that list.
            if (transactionLine.Amount != 0.0M)
            {
                jlrow.AmountForeign = jCashRecordMap.Amount/transactionLine.Amount*transactionLine.AmountForeign;
            }
            else
            {
                jlrow.AmountForeign = transactionLine.AmountForeign/quantity;
            }
            jlrow.IsCredit = recordCredit;
            // Split lines carry the allocation's job rather than the row's own job.
            jlrow.JobId = jCashRecordMap.JobId;
            jlrow.Cleared = cleared;

            if (!transactionLine.IsReconDateNull())
            {
                jlrow.ReconciledDate = transactionLine.ReconDate;
            }

            return jlrow;
        }

        /// <summary>
        /// Runs the query on the given connection and returns the first column of the first row, or
        /// null when there are no rows.
        /// </summary>
        protected object ExecuteScalar(SqlCeConnection connectin, string query)
        {
            return new SqlCeCommand { CommandText = query, Connection = connectin }.ExecuteScalar();
        }

        /// <summary>
        /// Returns null when the tag is missing, its currency is DB null, or it is the local
        /// currency, so a non-null result always means a foreign currency.
        /// </summary>
        protected int? GetForeignCurrencyId(int tagId)
        {
            var temp = ExecuteScalar(_sqlConnection, $"SELECT TOP(1) CurrencyRecordId FROM CurrencyTag WHERE RecordID = {tagId}");
            var currId = temp == null || temp == DBNull.Value ? (int?)null : Convert.ToInt32(temp);
            return currId == UpgradeVersionLegacyToV1Helper.LocalCurrencyId ? null : currId;
        }

        /// <summary>
        /// Falls back to a rate of 1 when the tag or its rate is missing.
        /// </summary>
        protected double GetCurrencyExchangeRate(int tagId)
        {
            var temp = ExecuteScalar(_sqlConnection, $"SELECT TOP(1) ExchangeRate FROM CurrencyTag WHERE RecordID = {tagId}");
            return temp == null || temp == DBNull.Value ? 1 : Convert.ToDouble(temp);
        }

        /// <summary>
        /// True for the deduction-amount type and the three tax-percent types. The category row
        /// must exist and its Type must be an int, because the result is unboxed directly and a
        /// null result throws.
        /// </summary>
        protected bool IsDeductableAmountPayrollCategory(int id)
        {
            var temp = ExecuteScalar(_sqlConnection, $"SELECT Type FROM PayrollCategory WHERE RecordID = {id}");
            return (int)temp == (int)PayrollCategoryType.DeductionAmount
                || (int)temp == (int)PayrollCategoryType.TaxPercentAfterTaxableEarningAmounts
                || (int)temp == (int)PayrollCategoryType.TaxPercentBeforeTaxableEarningAmounts
                || (int)temp == (int)PayrollCategoryType.TaxPercentTaxableEarningAmounts;
        }

        /// <summary>
        /// Narrower than IsDeductableAmountPayrollCategory: it accepts only the deduction-amount
        /// type, which is one of the four types accepted there.
        /// </summary>
        protected bool IsDeductionPayrollCategory(int id)
        {
            var temp = ExecuteScalar(_sqlConnection, $"SELECT Type FROM PayrollCategory WHERE RecordID = {id}");
            return (int)temp == (int)PayrollCategoryType.DeductionAmount;
        }

        /// <summary>
        /// Executes a migration step to convert old Cash Transaction records into new Journal Transaction entries
        /// </summary>
        /// <param name="cashTransactionSet">
        /// A set of cash transaction rows that represent a financial transaction that has had a side effect to an account ie. it has been decided
        /// that the new Journal data store requires this data group in order to upgrade
        /// </param>
        /// <param name="businessEventId">The system wide event id that represents this legacy transaction in the event log</param>
        public void MigrateJournalTransaction(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, int? businessEventId)
        {
            // Materialised once so that FirstOrDefault and the loop below read the same rows
            // without enumerating the source twice.
            cashTransactionSet = cashTransactionSet.ToList();
            bool canMigratedForeignCashTransaction = false;
            var firstCashTransactionRow = cashTransactionSet.FirstOrDefault();
            if (firstCashTransactionRow != null)
            {
                // The whole set qualifies only if its first row comes from a listed window and
                // either has no currency tag or the helper reports all components migrated. An
                // empty set or a failed check writes nothing.
                canMigratedForeignCashTransaction = CanMigrate(firstCashTransactionRow)
                    && (firstCashTransactionRow.IsCurrencyTagRecordIdNull()
                        || _cashTransactionTaskHelper.AreAllComponentsMigrated(cashTransactionSet.ToListWithCheck()));
            }

            if (canMigratedForeignCashTransaction)
            {
                var jounalTransactionLineRows = new List<JournalLineDataSet.JournalLineRow>();
                JournalTransactionDataSet.JournalTransactionRow jtrow = null;

                // Header and lines are collected first and written together by PersistEvent. If
                // several rows have LineNumber 0, each one replaces jtrow, and only the last
                // header is written, with every collected line attached to it.
                foreach (var transactionLine in cashTransactionSet)
                {
                    //Lines 0 are the only lines that result in a JournalTransaction record being migrated
                    if (transactionLine.LineNumber == 0)
                    {
                        jtrow = MigrateJournalTransaction(transactionLine, businessEventId, _journalTableHandle.Target);
                    }

                    var jobList = GetJobListFromCashId(transactionLine.RecordID);
                    var recordCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, CashFlagOptions.Credit);
                    bool isDeductable = false;

                    // Only pay-employee rows that have job allocations are split. Every other row
                    // becomes a single line with its own amount and job.
                    if (jobList != null && transactionLine.EntryWindow == (int)PremierWindowOwner.PayEmployee)
                    {
                        isDeductable = !transactionLine.IsPayrollCategoryRecordIdNull()
                                       && IsDeductableAmountPayrollCategory(transactionLine.PayrollCategoryRecordId);
                        var isDeduction = isDeductable && IsDeductionPayrollCategory(transactionLine.PayrollCategoryRecordId);
                        // The remainder starts as the row amount in signed form, and each
                        // allocation is subtracted; what is left becomes a final line without a
                        // job. For a non-deductable debit row of 100 with allocations of 40 and
                        // 30, the lines are debits of 40 and 30 plus a remainder debit of 30.
                        var remainAmount = isDeductable
                                           ? recordCredit ? transactionLine.Amount : -transactionLine.Amount
                                           : recordCredit ? -transactionLine.Amount : transactionLine.Amount;
                        foreach (var jCashRecordMap in jobList)
                        {
                            jounalTransactionLineRows.Add(MigrateJournalLine(jtrow, transactionLine, jCashRecordMap, jobList.Count(),
                                                                            _journalLineTableHandle.Target, isDeductable));
                            remainAmount -= isDeduction ? recordCredit ? jCashRecordMap.Amount : -jCashRecordMap.Amount : jCashRecordMap.Amount;
                        }

                        // An exact split leaves a remainder of zero and adds no extra line.
                        if (remainAmount != 0.0M)
                        {
                            jounalTransactionLineRows.Add(MigrateJournalLine(jtrow, transactionLine, remainAmount, _journalLineTableHandle.Target,
                                                                            isDeductable));
                        }
                    }
                    else
                    {
                        if (transactionLine.EntryWindow == (int)PremierWindowOwner.PayEmployee && !transactionLine.IsPayrollCategoryRecordIdNull())
                        {
                            isDeductable = IsDeductableAmountPayrollCategory(transactionLine.PayrollCategoryRecordId);
                        }
                        jounalTransactionLineRows.Add(MigrateJournalLine(jtrow, transactionLine, null, _journalLineTableHandle.Target, isDeductable));
                    }
                }

                PersistEvent(jtrow, jounalTransactionLineRows);
            }
        }

        /// <summary>
        /// Order matters here. The header is added and inserted first, then the identity is read on
        /// the same connection before any line insert, so it belongs to the new header. If there is
        /// no header, nothing is written.
        /// </summary>
        private void PersistEvent(JournalTransactionDataSet.JournalTransactionRow journalTransactionRow,
            IEnumerable<JournalLineDataSet.JournalLineRow> journalLineRows)
        {
            if (journalTransactionRow == null)
            {
                return;
            }

            _journalTableHandle.Target.AddJournalTransactionRow(journalTransactionRow);
            _journalTransactionTableAdapter.Update(journalTransactionRow);
            var recordId = MigrateStepHelpers.SelectIdentity(_sqlConnection);
            var journalLines = journalLineRows.ToList();
            // Every line is repointed to the database id, replacing the in-memory RecordID copied
            // when the line was built.
            journalLines.ForEach(j => { j.JournalTransactionRecordId = recordId; });
            journalLines.ForEach(_journalLineTableHandle.Target.AddJournalLineRow);
            _journalLineTableAdapter.Update(journalLines.ToArray());
        }

        /// <summary>
        /// Loaded once per instance on first access, using the connection set in InitialiseTask.
        /// Later changes to the CurrencyTag table are not seen.
        /// </summary>
        public CurrencyTagDataSet.CurrencyTagDataTable CurrencyTagDataTable
        {
            get
            {
                if (_currencyTagDataTable == null)
                {
                    using (var adapter = new DataSets.CurrencyTagDataSetTableAdapters.CurrencyTagTableAdapter { Connection = _sqlConnection })
                    {
                        _currencyTagDataTable = adapter.GetData();
                    }
                }
                return _currencyTagDataTable;
            }
        }

        /// <summary>
        /// Returns null for a null id, an id not in the table, or a tag whose currency is local, so
        /// only foreign tags come back.
        /// </summary>
        protected CurrencyTagDataSet.CurrencyTagRow GetForeignCurrencyTag(int? tagId)
        {
            if (tagId == null)
                return null;

            var row = CurrencyTagDataTable.FindByRecordID(tagId.Value);
            if (row != null && UpgradeVersionLegacyToV1Helper.LocalCurrencyId == row.CurrencyRecordId)
                return null;

            return row;
        }

        #endregion Journal.Transaction Migration

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Clean up the task's data members during disposal
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls release nothing again. The connection from InitialiseTask and the static
            // job map are not released here.
            if (!_disposed)
            {
                if (disposing)
                {
                    _memoData.Dispose();
                    _journalTransactionTableAdapter.Dispose();
                    _journalLineTableAdapter.Dispose();
                    _journalTableHandle.Dispose();
                    _journalLineTableHandle.Dispose();
                    if(_currencyTagDataTable != null)
                        _currencyTagDataTable.Dispose();
                }
            }

            _disposed = true;
        }

        #endregion IDisposable implementation
    }
}
