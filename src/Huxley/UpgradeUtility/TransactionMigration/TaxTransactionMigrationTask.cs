/*
 * Sets up the tax side of a transaction migration against a SQL Server Compact database, as one
 * part of a partial migration task class. The constructor only creates the table adapters and the
 * component cache, and InitialiseTask must run next: it binds every adapter to the supplied
 * connection, loads the tax code, paid-account, collected-account and consolidated tax code tables
 * into disposable handles, and derives the GST rate from the loaded tax codes. InitialiseTask also
 * replaces the per-run dictionaries and resets the transaction-kind flags. The helpers classify
 * tax code types, sign a rate for withholding codes, map a transaction type to a component type
 * and read the BAS report type.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public partial class TaxTransactionMigrationTask : IMigrationTask, IDisposable
    {
        #region Constants

        private const int MAX_TAX_TYPES = 11;

        #endregion

        #region Private Fields

        private bool _disposed;

        private readonly DataSets.TaxTransactionAutoInsertDataSetTableAdapters.TaxTransactionTableAdapter
            _taxTransactionTableAdaptor;

        private readonly DataSets.TaxTransactionComponentAutoInsertDataSetTableAdapters.TaxTransactionComponentTableAdapter
            _taxTransactionComponentTableAdaptor;

        private readonly TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentDataTable
            _taxTransactionComponentDataTable;

        private readonly DataSets.TaxCodeDataSetTableAdapters.TaxCodeTableAdapter _taxCodeTableAdaptor;
        private readonly DataSets.TaxCodesPaidAccountDataSetTableAdapters.TaxCodePaidAccountTableAdapter _taxCodePaidAdaptor;

        private readonly DataSets.TaxCodesCollectedAccountDataSetTableAdapters.TaxCodeCollectedAccountTableAdapter
            _taxCodeCollectedAdaptor;

        private readonly DataSets.ConsolidatedTaxCodesDataSetTableAdapters.ConsolidatedTaxCodeTableAdapter
            _consolidatedTaxCodeTableAdapter;

        /// <summary>
        /// Each handle stays empty until InitialiseTask attaches the table loaded by the matching
        /// adapter, so reading Target before then finds no table.
        /// </summary>
        private readonly DisposableHandle<TaxCodeDataSet.TaxCodeDataTable> _taxCodeTableHandle =
            new DisposableHandle<TaxCodeDataSet.TaxCodeDataTable>();

        private readonly DisposableHandle<TaxCodesPaidAccountDataSet.TaxCodePaidAccountDataTable>
            _taxCodePaidAccountTableHandle = new DisposableHandle<TaxCodesPaidAccountDataSet.TaxCodePaidAccountDataTable>();

        private readonly DisposableHandle<TaxCodesCollectedAccountDataSet.TaxCodeCollectedAccountDataTable>
            _taxCodeCollectedAccountTableHandle =
                new DisposableHandle<TaxCodesCollectedAccountDataSet.TaxCodeCollectedAccountDataTable>();

        private readonly DisposableHandle<ConsolidatedTaxCodesDataSet.ConsolidatedTaxCodeDataTable>
            _consolidatedTableHandle = new DisposableHandle<ConsolidatedTaxCodesDataSet.ConsolidatedTaxCodeDataTable>();

        private decimal _consolidatedAmount;
        private short _consolidatedTaxType;
        private bool _isSaleTransaction;
        private bool _hasFreight;
        private bool _isFreightLine;
        private int? _freightTaxCodeId = null;
        private decimal _freightExclusiveAmount = decimal.Zero;
        private bool _freightIsLCT;
        private SqlCeConnection _sqlConnection;
        protected bool _isMulticurrency;
        protected decimal _exchangeRate;

        // These are default values.
        private decimal _gstTaxRate = 0.0m;
        private decimal _taxRateLeftToAllocate = 0.0m;
        private decimal _taxWithHoldingPool = 0.0m;
        private decimal _taxABNPool = 0.0m;

        private decimal _taxLeftToAllocate = 0.0m;

        private bool _updateTaxBasis = false;
        private bool _isCredit = false;

        // For fast retrieval of Tax Transaction Component Records
        public Dictionary<int, int> TaxCodeTaxTransactionMap;
        /// <summary>
        /// Built once in the constructor and never cleared by InitialiseTask, so cached component
        /// rows outlive a re-initialisation, unlike the per-run dictionaries below.
        /// </summary>
        private readonly Dictionary<int, List<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentRow>>
            _taxComponentsCache;

        protected Dictionary<int, TempTaxInfoType>
            TempTaxInfos; // Temporary storage used during the upgrade of the transaction and its lines

        protected Dictionary<int, TempCTaxInfoType>
            TempCTaxInfos; // Temporary storage used during the upgrade of the transaction and its lines

        protected
            Dictionary<int, decimal[]> TransactionsFreightTax; // Temporary storage used during the upgrade of the transaction and its lines

        protected Dictionary<int, Dictionary<int, decimal[]>>
            TransactionsTaxAmt; // Temporary storage used during the upgrade of the transaction and its lines

        protected Dictionary<int, SRInfoType>
            TempCashTransaction; // Temporary storage used during the upgrade of the transaction and its lines

        /// <summary>
        /// Both flags are set back to false by each InitialiseTask call.
        /// </summary>
        protected bool IsDepositTransaction;
        protected bool IsCashDisburstmentTransaction;

        #endregion

        #region Construction

        /// <summary>
        /// Adapters are created here without connections, so none of them can query until
        /// InitialiseTask assigns one.
        /// </summary>
        public TaxTransactionMigrationTask()
        {
            _taxTransactionTableAdaptor =
                new DataSets.TaxTransactionAutoInsertDataSetTableAdapters.TaxTransactionTableAdapter();
            _taxTransactionComponentTableAdaptor =
                new DataSets.TaxTransactionComponentAutoInsertDataSetTableAdapters.TaxTransactionComponentTableAdapter();
            _taxCodeTableAdaptor = new DataSets.TaxCodeDataSetTableAdapters.TaxCodeTableAdapter();
            _taxCodePaidAdaptor =
                new DataSets.TaxCodesPaidAccountDataSetTableAdapters.TaxCodePaidAccountTableAdapter();
            _taxCodeCollectedAdaptor =
                new DataSets.TaxCodesCollectedAccountDataSetTableAdapters.TaxCodeCollectedAccountTableAdapter();
            _consolidatedTaxCodeTableAdapter =
                new DataSets.ConsolidatedTaxCodesDataSetTableAdapters.ConsolidatedTaxCodeTableAdapter();
            _taxComponentsCache =
                new Dictionary<int, List<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentRow>>();
            _taxTransactionComponentDataTable =
                new TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentDataTable();
        }

        /// <summary>
        /// The order matters: each adapter gets its Connection before its GetData call, and the tax
        /// code table must be attached before GetGstTaxRate, which reads it through the handle.
        /// Calling this again swaps in a new connection, reloads the lookup tables and discards
        /// everything held in the per-run dictionaries and the map.
        /// </summary>
        public virtual void InitialiseTask(SqlCeConnection dbConnection)
        {
            _sqlConnection = dbConnection;

            _taxTransactionTableAdaptor.Connection = dbConnection;
            _taxTransactionComponentTableAdaptor.Connection = dbConnection;
            _taxCodeTableAdaptor.Connection = dbConnection;
            // GetData loads the whole table into memory, so later lookups against tax codes read
            // this snapshot rather than the database.
            _taxCodeTableHandle.Attach(_taxCodeTableAdaptor.GetData());
            _taxCodePaidAdaptor.Connection = dbConnection;
            _taxCodePaidAccountTableHandle.Attach(_taxCodePaidAdaptor.GetData());
            _taxCodeCollectedAdaptor.Connection = dbConnection;
            _taxCodeCollectedAccountTableHandle.Attach(_taxCodeCollectedAdaptor.GetData());
            _consolidatedTaxCodeTableAdapter.Connection = dbConnection;
            _consolidatedTableHandle.Attach(_consolidatedTaxCodeTableAdapter.GetData());
            // With a non-withholding GST code whose Rate is 10, this stores 0.10; with no GST code
            // it stores zero.
            _gstTaxRate = GetGstTaxRate();

            TempTaxInfos = new Dictionary<int, TempTaxInfoType>();
            TempCTaxInfos = new Dictionary<int, TempCTaxInfoType>();
            TransactionsFreightTax = new Dictionary<int, decimal[]>();
            TransactionsTaxAmt = new Dictionary<int, Dictionary<int, decimal[]>>();
            TempCashTransaction = new Dictionary<int, SRInfoType>();

            // Public and replaced on every initialisation, so any reference taken before a later
            // InitialiseTask call points at the discarded dictionary.
            TaxCodeTaxTransactionMap = new Dictionary<int, int>();

            IsDepositTransaction = false;
            IsCashDisburstmentTransaction = false;
        }

        #endregion Construction

        #region Public Methods
        /// <summary>
        /// Only the inclusive and exclusive withholding types count; every other code type returns
        /// false.
        /// </summary>
        public bool IsWithholding(TaxCodeType codeType)
        {
            return codeType == TaxCodeType.WithholdingInc || codeType == TaxCodeType.WithholdingExc;
        }

        /// <summary>
        /// Exempt and NoComponentTax are the only types treated as expensed here.
        /// </summary>
        public bool IsExpensed(TaxCodeType codeType)
        {
            return codeType == TaxCodeType.Exempt || codeType == TaxCodeType.NoComponentTax;
        }

        public bool IsDutyTax(TaxCodeType codeType)
        {
            return codeType == TaxCodeType.Duty;
        }

        /// <summary>
        /// Any transaction type without its own case, including types added to the enumeration
        /// later, falls through to Journal.
        /// </summary>
        protected int GetTaxTransactionComponentType(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Customer:
                    return (int)TaxTransactionComponentTypes.Invoice;
                case TransactionType.Expense:
                    return (int)TaxTransactionComponentTypes.Spend;
                case TransactionType.Receipt:
                    return (int)TaxTransactionComponentTypes.Receive;
                case TransactionType.Supplier:
                    return (int)TaxTransactionComponentTypes.Bill;
                default:
                    return (int)TaxTransactionComponentTypes.Journal;
            }
        }
        /// <summary>
        /// The tax rate is returned positive for tax codes and negative for withholding tax codes
        /// </summary>
        public double GetTaxRateWithSign(TaxCodeDataSet.TaxCodeRow taxCodeRow)
        {
            // Rate is a double percentage and is only negated, never scaled: a withholding code
            // with Rate 20 yields -20, while an ordinary code with Rate 20 yields 20.
            return IsWithholding((TaxCodeType)taxCodeRow.TaxCodeType) ? -taxCodeRow.Rate : taxCodeRow.Rate;
        }

        private decimal GetGstTaxRate()
        {
            // Matches the code text "GST" ignoring case under the current culture and takes the
            // first matching row in table order, so a duplicate GST code further down is ignored.
            var taxCode = _taxCodeTableHandle.Target.Where(c => c.Code.Equals("GST", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            if (taxCode == null)
            {
                // A missing GST code yields a zero rate rather than an error, so later
                // calculations based on _gstTaxRate proceed with no GST.
                return decimal.Zero;
            }
            var taxRate = GetTaxRateWithSign(taxCode);
            // Converts the percentage to a fraction: Rate 12.5 becomes 0.125. Because the signed
            // rate is used, a GST code stored with a withholding type would produce a negative
            // fraction.
            return Convert.ToDecimal(taxRate) / 100;
        }

        private static PremierBASReportType GetBasReportType(IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows)
        {
            // Only the first tax information row is consulted; any further rows have no effect on
            // the result.
            var taxInformation = taxInformationRows.FirstOrDefault();
            if (taxInformation != null)
            {
                // Passes the row's Tif value, the AUSBasReportType flag and a width of 2 to the
                // bit-field reader, then casts the returned integer straight to the report type
                // without checking it against the enumeration.
                return (PremierBASReportType)DataConversionUtility.GetIntFromBitFields(taxInformation.Tif, (byte)TaxInformationFlags.AUSBasReportType, 2);

            }
            // With no tax information row the method falls back to the accrual non-GST report type
            // instead of failing.
            return PremierBASReportType.AUSAccrualBasForNonGST;
        }

        #endregion
    }
}
