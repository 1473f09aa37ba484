/*
 * Serves as the base for migration tasks that turn legacy transaction records into tax
 * transactions. It wires one shared connection into the memo, alpha, journal and tax helpers, then
 * exposes protected shortcuts that forward tax setup and tax migration calls to the tax migrator.
 * InitialiseTask must run before any lookup, because it sets the connection and the financial year
 * start, and reloads four static maps: cash to jobs, cash to category, and job reimbursed status
 * for cash lines and for sale and purchase lines. Those maps are static, so every instance shares
 * them and each initialisation replaces them. Currency tags are loaded lazily on first use and
 * released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration
{
    public abstract class BaseEventTaxTransactionMigrationTask : IMigrationTask, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// InitialiseTask fills these static maps. All derived tasks share them, so initialising
        /// one task replaces the data every other instance reads. They are null until the first
        /// load.
        /// </summary>
        private static Dictionary<int, List<JCashRecordMap>> _cashJobMap;
        private static Dictionary<int, int?> _cashCategoryMap;
        private static Dictionary<string, bool> _jobReimbursedMap;
        private static Dictionary<string, bool> _jobReimbursedSPMap;
        /// <summary>
        /// These hold the map sizes and stay 0 until the maps load. The lookups test them first, so
        /// calls made before InitialiseTask return null or false instead of touching a null map.
        /// </summary>
        private static int _cashJobMapCount;
        private static int _cashCategoryMapCount;
        private static int _jobReimbursedMapCount;
        private static int _jobReimbursedSPMapCount;

        /// <summary>
        /// The helpers are created here but cannot be used until InitialiseTask hands them the
        /// connection.
        /// </summary>
        protected BaseEventTaxTransactionMigrationTask()
        {
            JournalTransactionMigrator = new JournalTransactionMigrationTask();
            MemoData = new MemoData();
            AlphaData = new AlphaData();
            TaxTransactionMigrator = new TaxTransactionMigrationTask();
        }

        protected MemoData MemoData { get; private set; }

        protected AlphaData AlphaData { get; private set; }

        private TaxTransactionMigrationTask TaxTransactionMigrator { get; set; }

        protected JournalTransactionMigrationTask JournalTransactionMigrator { get; private set; }

        protected SqlCeConnection SqlDbConnection { get; private set; }

        protected DateTime CurrentFinancialBeginDate { get; private set; }

        /// <summary>
        /// Derived overrides need to call this, as it is the only place that sets SqlDbConnection,
        /// initialises the helpers and loads the static maps. The helpers get the connection before
        /// the maps are read, and every call reloads all four maps.
        /// </summary>
        public virtual void InitialiseTask(SqlCeConnection dbConnection)
        {
            SqlDbConnection = dbConnection;

            MemoData.InitialiseConnection(dbConnection);
            AlphaData.InitialiseConnection(dbConnection);
            JournalTransactionMigrator.InitialiseTask(dbConnection);
            TaxTransactionMigrator.InitialiseTask(dbConnection);

            GetCurrentFinancialDate(dbConnection);
            GetJCashMap();
            GetJobReimbursedMap();
            GetJobReimbursedSPMap();
            GetCJobMap();
        }

        /// <summary>
        /// Derives the first day of the current financial year from the legacy fiscal year and its
        /// last month. A year ending in month 12 starts on 1 January of the same year; otherwise it
        /// starts the month after the last month, one year earlier. For example, fiscal year Y with
        /// last month 6 gives 1 July of Y-1.
        /// </summary>
        protected void GetCurrentFinancialDate(SqlCeConnection dbConnection)
        {
            var nCurrentYear = UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
            var nCurrentMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;
           
            if (nCurrentMonth == 12)
            {
                nCurrentMonth = 1;
            }
            else
            {
                nCurrentMonth++;
                nCurrentYear--;
            }

            CurrentFinancialBeginDate = new DateTime(nCurrentYear, nCurrentMonth, 1, 0, 0, 0, DateTimeKind.Unspecified);
        }

        // Get all the categories for the given cashIds
        protected IEnumerable<JCashRecordMap> GetJobListFromCashId(int? cashId)
        {
            if (cashId != null && 0 < _cashJobMapCount)
            {
                if (!_cashJobMap.ContainsKey(cashId.Value))
                {
                    return null;
                }

                return _cashJobMap[cashId.Value];
            }

            return null;
        }

        // Get the Category associated with each transaction line
        protected int? GetCategoryIdForCashId(int? cashId)
        {
            if (cashId != null && _cashCategoryMapCount > 0)
            {
                if (!_cashCategoryMap.ContainsKey(cashId.Value))
                {
                    return null;
                }

                return _cashCategoryMap[cashId.Value];
            }

            return null;
        }

        // Gets the tax transaction Id's for the tax codes in the tax information list
        protected Dictionary<int, int> GetTaxCodeTaxTransactionMapping()
        {
            return TaxTransactionMigrator.TaxCodeTaxTransactionMap;
        }

        /// <summary>
        /// These setters and Initialize methods only forward to the TaxTransactionMigrator built in
        /// the constructor, so any state they set is held by that object rather than by this class.
        /// </summary>
        protected void SetIsCredit(bool isCredit)
        {
            TaxTransactionMigrator.SetIsCredit(isCredit);
        }

        protected void SetIsSaleTransaction(bool isSale)
        {
            TaxTransactionMigrator.SetIsSaleTransaction(isSale);
        }

        protected void SetFreightTaxInfo(bool hasFreight, bool isFreightLine, int? freightTaxCodeId, decimal freightExclusiveAmount)
        {
            TaxTransactionMigrator.SetFreightTaxInfo(hasFreight, isFreightLine, freightTaxCodeId, freightExclusiveAmount);
        }

        protected void SetMultiCurrencyInfo(bool isMulticurrency, decimal exchangeRate)
        {
            TaxTransactionMigrator.SetMultiCurrencyInfo(isMulticurrency, exchangeRate);
        }

        protected void InitializeCashTaxInfo(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashRows,
                                             IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            TaxTransactionMigrator.InitializeCashTaxInfo(cashRows, taxInformationRows);
        }

        protected void InitializeFreightTaxInfo(int saleAndPurchaseId)
        {
            TaxTransactionMigrator.InitializeFreightTaxInfo(saleAndPurchaseId);
        }

        protected void InitializeInvoiceTaxInfo(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase,
                           IEnumerable<SalesAndPurchasesLineDataSet.SaleAndPurchaseLineRow> invLineRows,
                           IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            TaxTransactionMigrator.InitializeInvoiceTaxInfo(saleAndPurchase, invLineRows, taxInformationRows);
        }

        /// <summary>
        /// Passes every argument on unchanged, with isInvoice defaulting to false for non-invoice
        /// callers. The nullable result comes straight from the tax migrator.
        /// </summary>
        protected int? MigrateTaxTransaction(DateTime? transactionDate, int taxCodeRecordId,
                                             IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected,
                                             decimal lineAmount, decimal lineInclusiveAmount,
                                             bool isNegative, bool isGeneralJournal, bool isTaxInclusive,
                                             int lineId, bool isInvoice = false)
        {
            return
                TaxTransactionMigrator.MigrateTaxTransaction(transactionDate, taxCodeRecordId, taxInformationRows,
                                                             isTaxCollected, lineAmount, lineInclusiveAmount, isNegative,
                                                             isGeneralJournal,
                                                             isTaxInclusive, lineId, isInvoice);
        }

        protected int GetTaxCodeType(int taxCodeId)
        {
            return TaxTransactionMigrator.GetTaxCodeType(taxCodeId);
        }

        protected IEnumerable<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentRow>
            GetTaxComponentRowByTaxTransactionId(int taxTransactionId)
        {
            return TaxTransactionMigrator.GetTaxComponentRowByTaxTransactionId(taxTransactionId);
        }

        /// <summary>
        /// Get accumulated consolidated tax amount for consolidated tax transactions
        /// </summary>
        /// <param name="taxTransactionId">The id of the multi tax transaction</param>
        /// <returns>The accumulated consolidated tax amount</returns>
        /// <remarks>The taxTransactionId is currently ignored, however it's included if the task to return a tax basis when required is done</remarks>
        protected decimal GetConsolidatedAmount(int taxTransactionId)
        {
            return TaxTransactionMigrator.GetAccumulatedConsolidatedAmount();
        }

        /// <summary>
        /// Checks if the tax basis can be updated for the multi tax transaction
        /// </summary>
        /// <returns>True if it can be updated, otherwise false</returns>
        protected bool CanUpdateTaxBasis()
        {
            return TaxTransactionMigrator.CanUpdateTaxBasis();
        }

        /// <summary>
        /// Get the tax type of the multi tax transaction whose components are also consolidated.
        /// </summary>
        /// <returns>The tax type of the multi tax transaction</returns>
        protected short GetConsolidatedTaxType()
        {
            return TaxTransactionMigrator.GetConsolidatedTaxType();
        }

        /// <summary>
        /// Checks the legacy entry window through BusinessEventTypeMapper. It is static and uses no
        /// instance state, so it can be called before InitialiseTask.
        /// </summary>
        protected static bool CanMigrateEntryWindow(int entryWindow)
        {
            return BusinessEventTypeMapper.IsPremierWindowOwnerDefined(entryWindow);
        }

        /// <summary>
        /// This helper picks the row with LineNumber 0 and the next one picks the row with
        /// LineNumber 1. Each returns null when the set has no such row, and takes only the first
        /// match if line numbers repeat.
        /// </summary>
        protected static CashTransactionDataSet.CashTransactionRow GetFirstCashRowFromSet(
            IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionRows)
        {
            return cashTransactionRows.FirstOrDefault(c => { return c.LineNumber == 0; });
        }

        protected static CashTransactionDataSet.CashTransactionRow GetSecondCashRowFromSet(
            IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionRows)
        {
            return cashTransactionRows.FirstOrDefault(c => { return c.LineNumber == 1; });
        }

        /// <summary>
        /// Looks up the flag under a key of the form cashId-jobId, so cash id 12 with job 5 reads
        /// key 12-5. A null id, an unloaded or empty map, or a missing key all give false, the same
        /// answer as a job marked not reimbursed.
        /// </summary>
        protected bool GetJobReimbursedStatus(int? cashId, int? jobId)
        {
            if (cashId != null && jobId != null && _jobReimbursedMapCount > 0)
            {
                var key = cashId.Value + "-" + jobId.Value;

                if (!_jobReimbursedMap.ContainsKey(key))
                {
                    // No data about the job for this cash id
                    return false;
                }

                return _jobReimbursedMap[key];
            }

            return false;
        }

        /// <summary>
        /// Does the same lookup as GetJobReimbursedStatus over the sale and purchase line map,
        /// keyed by line id and job id, for example 40-5.
        /// </summary>
        protected bool GetJobReimbursedStatusSP(int? saleAndPurchaseLineId, int? jobId)
        {
            if (saleAndPurchaseLineId != null && jobId != null && _jobReimbursedSPMapCount > 0)
            {
                var key = saleAndPurchaseLineId.Value + "-" + jobId.Value;

                if (!_jobReimbursedSPMap.ContainsKey(key))
                {
                    // No data about the job for this SP id
                    return false;
                }

                return _jobReimbursedSPMap[key];
            }

            return false;
        }

        protected double GetTaxRateWithSign(TaxCodeDataSet.TaxCodeRow taxCodeRow)
        {
            return TaxTransactionMigrator.GetTaxRateWithSign(taxCodeRow);
        }

        protected decimal GetTaxExclusiveAmount(int taxCodeId, decimal totalTaxInclusiveAmount, decimal quantity, bool isTaxBasis = false,
            IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows = null)
        {
            return TaxTransactionMigrator.GetTaxExclusiveAmount(taxCodeId, totalTaxInclusiveAmount, quantity, isTaxBasis, taxInformationRows);
        }

        #region Foreign Currency Support

        /// <summary>
        /// Caches CurrencyTagDataTable. It stays null until the property is first read and is
        /// disposed with the task.
        /// </summary>
        private CurrencyTagDataSet.CurrencyTagDataTable _currencyTagDataTable;
       
        /// <summary>
        /// Loads all currency tags once through a short-lived adapter on SqlDbConnection, so the
        /// first read must come after InitialiseTask. Later reads return the cached table and do
        /// not see rows added to the database afterwards.
        /// </summary>
        public CurrencyTagDataSet.CurrencyTagDataTable CurrencyTagDataTable
        {
            get
            {
                if (_currencyTagDataTable == null)
                {
                    using (var taDao = new DataSets.CurrencyTagDataSetTableAdapters.CurrencyTagTableAdapter()
                    { Connection = SqlDbConnection })
                        _currencyTagDataTable = taDao.GetData();
                }
                return _currencyTagDataTable;
            }
        }

        /// <summary>
        /// Returns a tag only when it refers to a foreign currency. A null id, an id not found in
        /// the table, or a tag whose currency is the local currency all give null.
        /// </summary>
        protected CurrencyTagDataSet.CurrencyTagRow GetForeignCurrencyTag(int? tagId)
        {
            if (tagId == null)
            {
                // A lot of the local tags were not loaded into the database.
                // We are no longer catering for this as we have been throwing a demage limitation exception.
                // This comment can be removed if support is required.
                return null;
            }

            var currencyTag = CurrencyTagDataTable.FindByRecordID(tagId.Value);
            if (currencyTag != null && UpgradeVersionLegacyToV1Helper.LocalCurrencyId == currencyTag.CurrencyRecordId)
            {
                return null;
            }

            return currencyTag;
        }

        #endregion

        #region Enums

        protected enum EventPropertyType
        {
            PROPERTY_INT = 1,
            PROPERTY_STRING = 2,
            PROPERTY_REAL = 3,
            PROPERTY_BOOL = 4,
            PROPERTY_DATETIME = 5
        }
        #endregion

        #region "Dispose methods"

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the helpers and the cached currency table once; repeat calls do nothing. The
        /// static maps are not cleared, so they keep the data from the last InitialiseTask.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // get rid of managed resources
                    TaxTransactionMigrator.Dispose();
                    JournalTransactionMigrator.Dispose();
                    MemoData.Dispose();
                    AlphaData.Dispose();

                    if (_currencyTagDataTable != null)
                    {
                        _currencyTagDataTable.Dispose();
                    }
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Each of the four loaders replaces one static map and stores its count. GetCJobMap fills
        /// the cash-to-jobs map, while GetJCashMap fills the cash-to-category map.
        /// </summary>
        protected void GetCJobMap()
        {
            _cashJobMap = UpgradeVersionLegacyToV1Helper.GetCashJobMap();
            _cashJobMapCount = _cashJobMap.Count;
        }

        protected void GetJCashMap()
        {
            _cashCategoryMap = UpgradeVersionLegacyToV1Helper.GetCashCategoryMap();
            _cashCategoryMapCount = _cashCategoryMap.Count;
        }

        protected void GetJobReimbursedMap()
        {
            _jobReimbursedMap = UpgradeVersionLegacyToV1Helper.GetJobReimbursedMap();
            _jobReimbursedMapCount = _jobReimbursedMap.Count;
        }

        protected void GetJobReimbursedSPMap()
        {
            _jobReimbursedSPMap = UpgradeVersionLegacyToV1Helper.GetJobReimbursedSPMap();
            _jobReimbursedSPMapCount = _jobReimbursedSPMap.Count;
        }
        #endregion
    }
}
