/*
 * Migrates recurring sale and purchase line templates from the PRM source into the destination
 * line tables, then adds a freight line to each parent template and rewrites its total. Migrate
 * first reads the parent templates and records, for each one, its status, layout, currency and
 * freight details in dictionaries keyed by RecordID. It also loads the destination tables it uses
 * for lookups. Each source line is then sent, by its record type and its parent's status, to the
 * invoice, sale quote, sale order, purchase quote or purchase order line table, after sign, tax,
 * currency and range adjustments. Inserting lines accumulates totals into the parent's
 * FreightInfo, so the freight pass must run after every line is in. With multi-currency enabled,
 * non-home-currency templates and their lines are skipped, and the skipped templates are counted
 * in one warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyDefaultAccountDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderLineTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteLineTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderLineTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteLineTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteTemplateDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
                /// <summary>
                /// All state lives in instance fields except _currencyMapping, which is static and
                /// is replaced at the start of each Migrate call.
                /// </summary>
                internal class RecurringSalesLinesTableMigrateStep : MigrateStep
    {
        #region Constants

        /// <summary>
        /// Line-type values written into the purchase quote and purchase order line tables;
        /// GetBusinessEventLineTemplateType and InsertFreightLine choose among them.
        /// </summary>
        private enum PurchaseLineTemplateType
        {
            PurchaseHeaderLineTemplate = 2,
            PurchaseSubTotalLineTemplate = 3,
            PurchaseFinancialLineTemplate = 4,
            PurchaseLineTemplate = 5,
            PurchaseFreightLineTemplate = 6,
            PurchaseItemLineTemplate = 7,
            PurchaseMiscellaneousLineTemplate = 8,
            PurchaseProfessionalLineTemplate = 9
        }

        /// <summary>
        /// Sale counterpart used for the sale quote and sale order line tables. Its extra
        /// time-billing entry shifts the values from item onward one higher than the purchase ones,
        /// for example item is 8 here against 7.
        /// </summary>
        private enum SaleLineTemplateType
        {
            SaleHeaderLineTemplate = 2,
            SaleSubTotalLineTemplate = 3,
            SaleFinancialLineTemplate = 4,
            SaleLineTemplate = 5,
            SaleFreightLineTemplate = 6,
            SaleTimeBillingLineTemplate = 7,
            SaleItemLineTemplate = 8,
            SaleMiscellaneousLineTemplate = 9,
            SaleProfessionalLineTemplate = 10
        }

        /// <summary>
        /// Values of the source lineType column, numbered from 0; only IvlDataLine (0) can be
        /// classed as an empty line.
        /// </summary>
        private enum PremierInvLineType
        {
            IvlDataLine,
            IvlHeader,
            IvlSubTotal,
            IvlNoKey,
            IvlBackOrdLine,
        }

        /// <summary>
        /// Selects the destination table for a line. InsertBusinessEventLineTemplate computes it
        /// into evtLineSuffix from the record type and the parent's status, and uses 0 for a line
        /// with no parent, which matches no case.
        /// </summary>
        private enum EventLineType
        {
            SalePurchaseInvoice = 1,
            SaleQuote,
            SaleOrder,
            PurchaseQuote,
            PurchaseOrder,
        }

        /// <summary>
        /// Record types that tell purchase lines from sale lines. Purchase lines get their quantity
        /// and amount negated and take the purchase-side choices in the suffix, header and account
        /// lookups.
        /// </summary>
        private const short RINVPURCLINE = 33;
        private const short RINVSALELINE = 32;
        /// <summary>
        /// Column names read from each source line row through the PRM accessor.
        /// </summary>
        private const string QUANTITY = "quantity";
        private const string UNIT_PRICE = "unitPrice";
        private const string DISCOUNT = "discount";
        private const string PARENT_ID = "parentPtr";
        private const string ITEMS_ID = "itemPtr";
        private const string JOBS_ID = "jobPtr";
        private const string ACCT_ID = "acctPtr";
        private const string LINE_TYPE = "lineType";
        private const string TAXCODE_ID = "taxCodeID";
        private const string LINE_DATE = "lineDate";
        private const string LOC_ID = "locationPtr";
        private const string AMOUNT = "amount";
        private const string INCL_AMNT = "inclusiveAmount";
        private const string DESC_ID = "descPtr";
        private const string LINE_NUM = "lineNumber";
        private const string INCL_PRICE = "inclusivePrice";
        /// <summary>
        /// Flag bits of the source line; only the include-tax bit is read.
        /// </summary>
        private const string FLAGS = "rilf";
        /// <summary>
        /// Item type that marks an items entry as an activity rather than a stock item when it is
        /// looked up in ItemTypeMap.
        /// </summary>
        private const short ACTIVITY_TYPE = 57;
        /// <summary>
        /// Account indices passed to GetDefaultAccountAccountIds to find the receivable and payable
        /// freight accounts.
        /// </summary>
        private const int AR_FREIGHT = 9;
        private const int AP_FREIGHT = 16;
        /// <summary>
        /// Line-type values given to empty lines of invoice templates, for purchase and sale
        /// respectively.
        /// </summary>
        private const int PURCHASE_HEADER_LINE_TYPE = 14;
        private const int SALE_HEADER_LINE_TYPE = 20;
        /// <summary>
        /// Destination decimal columns whose precision and scale are loaded in Migrate and used to
        /// range-check every stored amount.
        /// </summary>
        private const string COL_AMT = "Amount";
        private const string COL_AMT_FOREIGN = "AmountForeign";
        private const string COL_UNIT_COUNT = "UnitCount";
        private const string COL_UNIT_AMT = "UnitAmount";
        private const string COL_UNIT_AMT_FOREIGN = "UnitAmountForeign";
        private const string COL_PERCENT_DISCOUNT = "PercentDiscount";

        #endregion Constants

        #region Private members

        /// <summary>
        /// Destination table data loaded once in Migrate and held in handles, so lookups and header
        /// updates during the step work on the same in-memory rows; the handles are released in
        /// Dispose.
        /// </summary>
        private readonly DisposableHandle<CompanyDefaultAccountDataSet.CompanyDefaultAccountDataTable> _companyDefaultAccountsTableHandle = new DisposableHandle<CompanyDefaultAccountDataSet.CompanyDefaultAccountDataTable>();
        /// <summary>
        /// One adapter per destination line table and one per parent template table, all bound to
        /// the destination connection in the constructor.
        /// </summary>
        private readonly BusinessEventLineTemplateTableAdapter _busEvtLineTemplTableAdapter;
        private readonly PurchaseOrderLineTemplateTableAdapter _purcOrderLineTmplTableAdapter;
        private readonly PurchaseQuoteLineTemplateTableAdapter _purcQuoteLineTmplTableAdapter;
        private readonly SaleOrderLineTemplateTableAdapter _saleOrderLineTmplTableAdapter;
        private readonly SaleQuoteLineTemplateTableAdapter _saleQuoteLineTmplTableAdappter;
        private readonly BusinessEventTemplateTableAdapter _businessEventTemplateTableAdaptor;
        private readonly SaleOrderTemplateTableAdapter _saleOrderTemplateTableAdapter;
        private readonly PurchaseOrderTemplateTableAdapter _purchaseOrderTemplateTableAdapter;
        private readonly SaleQuoteTemplateTableAdapter _saleQuoteTemplateTableAdapter;
        private readonly PurchaseQuoteTemplateTableAdapter _purchaseQuoteTemplateTableAdapter;
        private readonly DisposableHandle<BusinessEventTemplateDataSet.BusinessEventTemplateDataTable> _businessEventTemplateTableHandle = new DisposableHandle<BusinessEventTemplateDataSet.BusinessEventTemplateDataTable>();
        private readonly DisposableHandle<SaleOrderTemplateDataSet.SaleOrderTemplateDataTable> _saleOrderTemplateTableHandle = new DisposableHandle<SaleOrderTemplateDataSet.SaleOrderTemplateDataTable>();
        private readonly DisposableHandle<PurchaseOrderTemplateDataSet.PurchaseOrderTemplateDataTable> _purchaseOrderTemplateTableHandle = new DisposableHandle<PurchaseOrderTemplateDataSet.PurchaseOrderTemplateDataTable>();
        private readonly DisposableHandle<SaleQuoteTemplateDataSet.SaleQuoteTemplateDataTable> _saleQuoteTemplateTableHandle = new DisposableHandle<SaleQuoteTemplateDataSet.SaleQuoteTemplateDataTable>();
        private readonly DisposableHandle<PurchaseQuoteTemplateDataSet.PurchaseQuoteTemplateDataTable> _purchaseQuoteTemplateTableHandle = new DisposableHandle<PurchaseQuoteTemplateDataSet.PurchaseQuoteTemplateDataTable>();
        private readonly DisposableHandle<AlphaFileDataSet.AlphaFileDataTable> _alphaTableHandle = new DisposableHandle<AlphaFileDataSet.AlphaFileDataTable>();
        private readonly ItemTableAdapter _itemTableAdapter;
        private readonly DisposableHandle<ItemDataSet.ItemDataTable> _itemDataTableHandle = new DisposableHandle<ItemDataSet.ItemDataTable>();
        private readonly ActivityTableAdapter _activityTableAdapter;
        private readonly DisposableHandle<ActivityDataSet.ActivityDataTable> _activityDataTableHandle = new DisposableHandle<ActivityDataSet.ActivityDataTable>();
        private readonly CompanyDefaultAccountTableAdapter _companyDefaultAccountTableAdapter;
        /// <summary>
        /// Maps a column name such as "Amount" to the key "BusinessEventLineTemplate-Amount" used
        /// for range checks. It is filled with Add in Migrate, so a second Migrate call on one
        /// instance would throw on the duplicate key.
        /// </summary>
        private readonly Dictionary<string, string> _tableColumnMap = new Dictionary<string, string>();
        /// <summary>
        /// Deferred queries over the default-account table, evaluated only when InsertFreightLine
        /// enumerates them.
        /// </summary>
        private IEnumerable<int> _arFreightAcctIDs;
        private IEnumerable<int> _apFreightAcctIDs;
        private ISuperFile _superfile;
        /// <summary>
        /// RecordID of the first default-location record, or null when there is none; it is given
        /// to stock-item lines that have no location.
        /// </summary>
        private int? _defaultLocationId;
        /// <summary>
        /// Source accessor over the parent templates, read twice: first by EvtTmplMap and then by
        /// the freight loop in Migrate.
        /// </summary>
        private readonly DisposableHandle<PrmTableDataAccessor> _bizEvtTmplPrmHandle = new DisposableHandle<PrmTableDataAccessor>();
        /// <summary>
        /// Keyed by parent template RecordID. EvtTmplMap creates the entries,
        /// InsertBusinessEventLineTemplate updates them per line, and InsertFreightLine and
        /// UpdateBusinessEventTemplate read them.
        /// </summary>
        private Dictionary<int, FreightInfo> _freightInfoMapping;
        /// <summary>
        /// Being static, it is shared by all instances; Migrate swaps in a new dictionary before
        /// EvtTmplMap stores each template's currency, with the local currency stored as null.
        /// </summary>
        private static Dictionary<int, int?> _currencyMapping; // if value for amounts and unit prices column is null then set to home amounts

        #endregion Private members

        #region Constructor

        /// <summary>
        /// Only binds every adapter to the destination connection and keeps the superfile; no data
        /// is read until Migrate runs.
        /// </summary>
        public RecurringSalesLinesTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superfile)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _busEvtLineTemplTableAdapter = new BusinessEventLineTemplateTableAdapter() { Connection = DestDbCeConnection };
            _purcOrderLineTmplTableAdapter = new PurchaseOrderLineTemplateTableAdapter() { Connection = DestDbCeConnection };
            _purcQuoteLineTmplTableAdapter = new PurchaseQuoteLineTemplateTableAdapter() { Connection = DestDbCeConnection };
            _saleOrderLineTmplTableAdapter = new SaleOrderLineTemplateTableAdapter() { Connection = DestDbCeConnection };
            _saleQuoteLineTmplTableAdappter = new SaleQuoteLineTemplateTableAdapter() { Connection = DestDbCeConnection };
            _businessEventTemplateTableAdaptor = new BusinessEventTemplateTableAdapter() { Connection = DestDbCeConnection };
            _saleOrderTemplateTableAdapter = new SaleOrderTemplateTableAdapter() { Connection = DestDbCeConnection };
            _purchaseOrderTemplateTableAdapter = new PurchaseOrderTemplateTableAdapter() { Connection = DestDbCeConnection };
            _saleQuoteTemplateTableAdapter = new SaleQuoteTemplateTableAdapter() { Connection = DestDbCeConnection };
            _purchaseQuoteTemplateTableAdapter = new PurchaseQuoteTemplateTableAdapter() { Connection = DestDbCeConnection };
            _itemTableAdapter = new ItemTableAdapter() { Connection = DestDbCeConnection };
            _activityTableAdapter = new ActivityTableAdapter() { Connection = DestDbCeConnection };
            _companyDefaultAccountTableAdapter = new CompanyDefaultAccountTableAdapter() { Connection = DestDbCeConnection };
            _superfile = superfile;
            EventDetails.StepDescription = "Business Event Line Template Table";
        }

        #endregion

        #region Migration

        /// <summary>
        /// Order matters here. EvtTmplMap must fill the dictionaries before any line is inserted,
        /// because each line looks up its parent's status, layout, currency and freight entry. The
        /// freight loop must follow the line loop because it uses the totals the lines accumulated.
        /// The counter i runs across both loops, so progress counts lines first and then templates.
        /// </summary>
        protected override void Migrate()
        {
            var i = 0;
            // The template accessor is attached here rather than in the constructor, so the file
            // is opened only when the step runs.
            _bizEvtTmplPrmHandle.Attach(new PrmTableDataAccessor(eFileID.PrmBizEvtTmpl, _superfile));
            _alphaTableHandle.Attach(MigrateStep.AlphaDataTable);
            _businessEventTemplateTableHandle.Attach(_businessEventTemplateTableAdaptor.GetData());
            _saleOrderTemplateTableHandle.Attach(_saleOrderTemplateTableAdapter.GetData());
            _purchaseOrderTemplateTableHandle.Attach(_purchaseOrderTemplateTableAdapter.GetData());
            _saleQuoteTemplateTableHandle.Attach(_saleQuoteTemplateTableAdapter.GetData());
            _purchaseQuoteTemplateTableHandle.Attach(_purchaseQuoteTemplateTableAdapter.GetData());
            _itemDataTableHandle.Attach(_itemTableAdapter.GetData());
            _activityDataTableHandle.Attach(_activityTableAdapter.GetData());
            _companyDefaultAccountsTableHandle.Attach(_companyDefaultAccountTableAdapter.GetData());
            // The shared precision map is cleared before GetDecimalColumnPrecScale is called for
            // each column this step range-checks. The keys built below follow the same
            // table-column format that is later passed to ValidateDecimalRange.
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
            foreach (var column in new[] { COL_AMT, COL_AMT_FOREIGN, COL_UNIT_COUNT, COL_UNIT_AMT, COL_UNIT_AMT_FOREIGN, COL_PERCENT_DISCOUNT })
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "BusinessEventLineTemplate", column);
                var key = string.Format("{0}-{1}", "BusinessEventLineTemplate", column);
                _tableColumnMap.Add(column, key);
            }

            // Header totals written by UpdateBusinessEventTemplate are checked under
            // BusinessEventTemplate keys, which that method builds inline rather than through
            // _tableColumnMap.
            foreach (var column in new[] { COL_AMT, COL_AMT_FOREIGN }) UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "BusinessEventTemplate", column);

            using (var defLocTableAccessor = new PrmTableDataAccessor(eFileID.PrmDefaultLocation, _superfile))
            {
                // Only the first default-location row is used, and its record ID is cast to int?.
                var defaultLocationRecord = defLocTableAccessor.DataRows.FirstOrDefault();
                if (defaultLocationRecord != null) _defaultLocationId = (int?)defaultLocationRecord[REC_ID];
            }

            var mapping = new Dictionary<int, int>();
            var invLayoutMapping = new Dictionary<int, int>();
            _freightInfoMapping = new Dictionary<int, FreightInfo>();
            _currencyMapping = new Dictionary<int, int?>();
            // Fills mapping with each template's status and invLayoutMapping with its layout type,
            // plus _freightInfoMapping and _currencyMapping, all keyed by parent template
            // RecordID.
            EvtTmplMap(ref mapping, ref invLayoutMapping);
            // Both queries read the default-account table attached above, so they must come after
            // that Attach.
            _arFreightAcctIDs = GetDefaultAccountAccountIds(AR_FREIGHT);
            _apFreightAcctIDs = GetDefaultAccountAccountIds(AP_FREIGHT);

            foreach (var prmDataRow in PrmTableAccessor.DataRows)
            {
                // A line is skipped when multi-currency is enabled and its parent has a non-home
                // currency. These lines are not counted; only their parent templates are counted,
                // in the second loop. Because of this check, the exchange-rate branch in
                // InsertBusinessEventLineTemplate is reached only when multi-currency is disabled.
                var id = (int?)prmDataRow[PARENT_ID];
                if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && id.HasValue && _currencyMapping.ContainsKey(id.Value) && _currencyMapping[id.Value] != null)
                    continue;

                // Besides inserting, this updates the parent's FreightInfo, which the freight loop
                // below depends on.
                InsertBusinessEventLineTemplate(prmDataRow, mapping, invLayoutMapping);
                i++;
                EventDetails.CurrentStepItemNumber = i;
                UpgraderStatusChanged();
            }

            var noOfSkippedTxns = 0;

            // insert freight line here
            foreach (var bizTmplRow in _bizEvtTmplPrmHandle.Target.DataRows)
            {
                // InsertFreightLine writes a row only when the template's AddFreight is set, while
                // UpdateBusinessEventTemplate rewrites the header total either way.
                int evtTmplId = (int)bizTmplRow[REC_ID];
                if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && _currencyMapping.ContainsKey(evtTmplId) && _currencyMapping[evtTmplId] != null)
                {
                    noOfSkippedTxns++;
                    continue;
                }
                InsertFreightLine(evtTmplId);
                UpdateBusinessEventTemplate(evtTmplId);
                i++;
                EventDetails.CurrentStepItemNumber = i;
                UpgraderStatusChanged();
            }

            // Only skipped templates are counted; lines skipped in the first loop add nothing to
            // this figure.
            if (noOfSkippedTxns > 0)
                UpgradeLogging.AddWarning("[MC] {0} Recurring sales/purchases lines transactions skipped", noOfSkippedTxns);

        }

        /// <summary>
        /// Converts one source line into a row in one of five destination line tables. The parent's
        /// status picks the table, and the line type and layout pick the template line type. The
        /// amounts are adjusted for inclusive tax, purchase sign, currency and column ranges before
        /// the insert. Non-empty lines with a parent also add to that parent's FreightInfo.
        /// </summary>
        private void InsertBusinessEventLineTemplate(PrmDataRow dataRow, Dictionary<int, int> mapping, Dictionary<int, int> invLayoutMapping)
        {
            var evtTemplLineId = (int)dataRow[REC_ID];
            var recType = (short)dataRow[REC_TYPE];
            var quantity = (decimal?)dataRow[QUANTITY];
            var unitPrice = (decimal?)dataRow[UNIT_PRICE];
            var amount = (decimal?)dataRow[AMOUNT];
            var discount = (decimal?)dataRow[DISCOUNT];
            var parentPtr = (int?)dataRow[PARENT_ID];
            var itemsId = (int?)dataRow[ITEMS_ID];
            var jobsId = (int?)dataRow[JOBS_ID];
            var descPtr = (int?)dataRow[DESC_ID];
            var acctId = (int?)dataRow[ACCT_ID];
            var taxCodeId = (int?)dataRow[TAXCODE_ID];
            var lineNumber = (int)dataRow[LINE_NUM];
            var lineDate = (DateTime?)dataRow[LINE_DATE];
            var lineType = (short)dataRow[LINE_TYPE];
            // Dates outside the range accepted by ValidateDateTimeLimit are replaced with
            // UpgradeLogging.DateMin and logged; null dates pass through unchanged.
            if (lineDate.HasValue && !UpgradeLogging.ValidateDateTimeLimit(lineDate.Value))
            {
                lineDate = UpgradeLogging.DateMin;
                UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " date is out of range. Set to 1Jan1753.");
            }
            var inclusiveAmount = (decimal)dataRow[INCL_AMNT];
            var inclusivePrice = (decimal?)dataRow[INCL_PRICE];
            var locationId = (int?)dataRow[LOC_ID];
            // When the include-tax bit is set, the inclusive amount and inclusive price replace
            // the plain ones on non-empty lines; quantity is unchanged.
            var includeTax = ((BitArray)dataRow[FLAGS])[(int)SaleAndPurchaseDataLineFlag.SapdlIncludeTax];
            // These start null or zero and are filled only on the paths that apply. isTaxable and
            // recordId stay null on every path, and currId is set only when the line has a parent.
            int? activityId = null;
            bool? isTaxable = null;
            int? itemId = null;
            int? recordId = null;
            string memo = string.Empty;
            int evtLineSuffix = 0;
            decimal? amountForeign = null;
            decimal? unitPriceForeign = null;
            int? currId = null;
            var lineGroup = 0;
            var isActivityType = false;

            // lines that get added as item line type

            if (itemsId.HasValue && UpgradeVersionLegacyToV1Helper.ItemTypeMap.Any())
            {
                short itemType;
                if (UpgradeVersionLegacyToV1Helper.ItemTypeMap.TryGetValue(itemsId.Value, out itemType)
                    && ACTIVITY_TYPE == itemType)
                {
                    activityId = itemsId.Value;
                    // An account already on the line wins; otherwise the activity's income account
                    // is used.
                    acctId = acctId ?? GetActivityAccountId(activityId);
                    isActivityType = true;
                }

                if (ACTIVITY_TYPE != itemType)
                {
                    itemId = itemsId.Value;
                    // Stock items fall back to the default location and to the account chosen by
                    // GetItemAccountId.
                    locationId = locationId ?? _defaultLocationId;
                    acctId = acctId ?? GetItemAccountId(dataRow);
                }
            }

            // Lines that get added as normal line type
            var emptyLine = lineType == (short)PremierInvLineType.IvlDataLine
                            && (acctId == null
                                && descPtr == null
                                && taxCodeId == null
                                && itemsId == null
                                && jobsId == null
                                && locationId == null);

            // An empty line, as tested just above, is a data line with no account, description,
            // tax code, item, job or location; such lines become header rows. invLayout stays 0
            // when the line has no parent.
            var invLayout = 0;
            if (parentPtr.HasValue)
            {
                // Indexing both maps throws KeyNotFoundException if the parent template is absent
                // from the source template file.
                var eventStatus = mapping[parentPtr.Value];
                invLayout = invLayoutMapping[parentPtr.Value];
                // The default of 1 sends the line to the invoice table. Status 0 or 1 moves sale
                // lines to quote (2) or order (3) and purchase lines to quote (4) or order (5).
                // For example, a purchase line whose parent has status 1 gets 5, the purchase
                // order line table. Any other status, or a record type that is neither 32 nor 33,
                // keeps 1.
                evtLineSuffix = 1;
                if (RINVSALELINE == recType)
                    switch (eventStatus)
                    {
                        case 0:
                            evtLineSuffix = 2;
                            break;

                        case 1:
                            evtLineSuffix = 3;
                            break;
                    }
                else if (RINVPURCLINE == recType)
                    switch (eventStatus)
                    {
                        case 0:
                            evtLineSuffix = 4;
                            break;

                        case 1:
                            evtLineSuffix = 5;
                            break;
                    }
            }

            // Empty lines are written as header rows: price, quantity, discount, location, tax,
            // item, activity, date and memo are cleared, and the line group becomes the header
            // type for the destination table. They add nothing to the parent's freight totals.
            if (emptyLine)
            {
                discount = null;
                unitPrice = unitPriceForeign = quantity = null;
                locationId = taxCodeId = activityId = itemId = recordId = null;
                lineDate = null;
                isTaxable = null;
                memo = null;
                // With evtLineSuffix 0 (no parent), no case matches and lineGroup stays 0.
                switch (evtLineSuffix)
                {
                    case (int)EventLineType.SalePurchaseInvoice:
                        lineGroup = RINVPURCLINE == recType ? PURCHASE_HEADER_LINE_TYPE : SALE_HEADER_LINE_TYPE;
                        break;
                    case (int)EventLineType.SaleQuote:
                    case (int)EventLineType.SaleOrder:
                        lineGroup = (int)SaleLineTemplateType.SaleHeaderLineTemplate;
                        break;
                    case (int)EventLineType.PurchaseQuote:
                    case (int)EventLineType.PurchaseOrder:
                        lineGroup = (int)PurchaseLineTemplateType.PurchaseHeaderLineTemplate;
                        break;
                }
            }
            else
            {
                if (includeTax)
                {
                    amount = inclusiveAmount;
                    unitPrice = inclusivePrice;
                }

                if (RINVPURCLINE == recType)
                {
                    // Purchase lines store quantity and amount negated, so quantity 2 and amount
                    // 50 become -2 and -50. The unit price keeps its sign, and null values stay
                    // null.
                    quantity = -quantity;
                    amount = -amount;
                }

                if (descPtr.HasValue)
                {
                    // The memo is the first text field of the alpha record that the description
                    // points at; a missing record leaves the memo empty.
                    var memoRec = _alphaTableHandle.Target.FindByRecordID(descPtr.Value);
                    if (memoRec != null) memo = memoRec.AlphaInfo01;
                }

                /* Calculate freight amount here */
                if (parentPtr.HasValue)
                {
                    // FreightInfo is a struct, so the copy is changed and then written back;
                    // without the write-back the update would be lost. Each non-empty line raises
                    // the line number by one and adds its amount, after tax and sign adjustment
                    // but before currency conversion. For example, lines of 40, 50 and 10 leave
                    // FreightLineNumber 3 and EventAmount 100. The last line processed sets
                    // EventLayoutGroup.
                    if (_freightInfoMapping.ContainsKey(parentPtr.Value))
                    {
                        var freightInfo = _freightInfoMapping[parentPtr.Value];
                        freightInfo.FreightLineNumber = freightInfo.FreightLineNumber + 1;
                        freightInfo.EventLayoutGroup = evtLineSuffix;
                        freightInfo.EventAmount += amount ?? 0;
                        _freightInfoMapping[parentPtr.Value] = freightInfo;
                    }

                    // A null currency means the parent uses the home currency; lines without a
                    // parent keep currId null.
                    currId = _currencyMapping[parentPtr.Value];
                }

                // Uses the parent's layout and whether the item is an activity; see
                // GetBusinessEventLineTemplateType.
                lineGroup = GetBusinessEventLineTemplateType(dataRow, evtLineSuffix, invLayout, isActivityType);
                // The foreign fields default to 0 when the home value exists and to null
                // otherwise, so home-currency lines store 0 in their foreign columns.
                amountForeign = amount.HasValue ? new decimal(0.0) : new decimal?();
                unitPriceForeign = unitPrice.HasValue ? new decimal(0.0) : new decimal?();
                if (currId != null)
                {
                    // GetCurrencyExchangeRate returns 1.0 when the currency has no rate, so only a
                    // stored rate of zero stops the step.
                    var exchangeRate = GetCurrencyExchangeRate(currId.Value);
                    if (exchangeRate == 0)
                        throw new HuxleyUpgraderException(ExceptionCodes.SqlDataError, "Recurring Sale and Purchase: " + evtTemplLineId + ". Exchange Rate must be greater than zero.");

                    // The source value is treated as the foreign amount and converted to home by
                    // multiplying. For example, amount 100 at rate 1.25 gives AmountForeign 100
                    // and Amount 125. The foreign value is range-checked before conversion, so an
                    // out-of-range foreign amount yields a home amount of 0.
                    if (amount.HasValue)
                    {
                        amountForeign = amount;
                        if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_AMT_FOREIGN], amountForeign.Value))
                        {
                            amountForeign = 0;
                            UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " amountForeign is out of range. Set to 0.");
                        }

                        amount = amountForeign * (decimal)exchangeRate;
                    }

                    if (unitPrice.HasValue)
                    {
                        unitPriceForeign = unitPrice;
                        if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_UNIT_AMT_FOREIGN], unitPriceForeign.Value))
                        {
                            unitPriceForeign = 0;
                            UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " unitPriceForeign is out of range. Set to 0.");
                        }

                        unitPrice = unitPriceForeign * (decimal)exchangeRate;
                    }
                }

                // Each value is checked against the precision and scale of its destination column;
                // an out-of-range value becomes 0 and a warning is logged, and the step continues.
                if (amount.HasValue && !UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_AMT], amount.Value))
                {
                    amount = 0;
                    UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " amount is out of range. Set to 0.");
                }

                if (quantity.HasValue && !UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_UNIT_COUNT], quantity.Value))
                {
                    quantity = 0;
                    UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " unitCount is out of range. Set to 0.");
                }

                if (unitPrice.HasValue && !UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_UNIT_AMT], unitPrice.Value))
                {
                    unitPrice = 0;
                    UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " unitPrice is out of range. Set to 0.");
                }

                if (discount.HasValue && !UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PERCENT_DISCOUNT], discount.Value))
                {
                    discount = 0;
                    UpgradeLogging.WarningList.Add("RecurringSalesLinesID: " + evtTemplLineId + " discount is out of range. Set to 0.");
                }

                // Non-empty lines always store a discount, defaulting to 0.
                if (!discount.HasValue) discount = 0;
            }

            // Suffix 0 (no parent) matches no case, so such a line is read but not inserted. The
            // quote tables take no location, and only the invoice table takes isTaxable, recordId
            // and currId.
            switch (evtLineSuffix)
            {
                case (int)EventLineType.SalePurchaseInvoice:
                    _busEvtLineTemplTableAdapter.Insert(lineGroup, acctId, isTaxable, amount, amountForeign,
                        jobsId, memo, parentPtr, recordId, currId, quantity, unitPrice, unitPriceForeign,
                        discount, itemId, activityId, lineDate, taxCodeId, locationId, lineNumber);
                    break;
                case (int)EventLineType.SaleQuote:
                    // parentPtr always has a value on this path, since any suffix above 1 requires
                    // a parent.
                    _saleQuoteLineTmplTableAdappter.Insert(lineGroup, acctId, amount, amountForeign, jobsId, memo, taxCodeId, parentPtr ?? 0, quantity,
                        unitPrice, unitPriceForeign, discount, itemId, activityId, lineDate, lineNumber);
                    break;
                case (int)EventLineType.SaleOrder:
                    _saleOrderLineTmplTableAdapter.Insert(lineGroup, acctId, amount, amountForeign, jobsId, memo, taxCodeId, parentPtr ?? 0, quantity,
                        unitPrice, unitPriceForeign, discount, itemId, activityId, lineDate, locationId, lineNumber);
                    break;
                case (int)EventLineType.PurchaseQuote:
                    _purcQuoteLineTmplTableAdapter.Insert(lineGroup, acctId, amount, amountForeign, jobsId, memo, taxCodeId, parentPtr ?? 0, quantity,
                        unitPrice, unitPriceForeign, discount, itemId, activityId, lineDate, lineNumber);
                    break;
                case (int)EventLineType.PurchaseOrder:
                    _purcOrderLineTmplTableAdapter.Insert(lineGroup, acctId, amount, amountForeign, jobsId, memo, taxCodeId, parentPtr ?? 0, quantity,
                        unitPrice, unitPriceForeign, discount, itemId, activityId, lineDate, locationId, lineNumber);
                    break;
            }
        }

        /// <summary>
        /// Reads the currency's exchange rate from the destination Currency table on every call,
        /// with no caching; a missing row or DBNull gives 1.0.
        /// </summary>
        protected double GetCurrencyExchangeRate(int tagId)
        {
            var exchangeRate = ExecuteScalar(DestDbCeConnection, string.Format("SELECT ExchangeRate FROM Currency WHERE RecordID = {0}", tagId));
            if (exchangeRate == null || exchangeRate == System.DBNull.Value)
                return 1.0d;
            return Convert.ToDouble(exchangeRate);
        }

        /// <summary>
        /// Adds the freight line for one parent template once all its lines are in. Nothing is
        /// written when the template has no FreightInfo or AddFreight is false. When AddFreight was
        /// set by an itemized or time layout, a line is written even if the freight amount is zero.
        /// </summary>
        private void InsertFreightLine(int key)
        {
            if (_freightInfoMapping.ContainsKey(key))
            {
                var freightObject = _freightInfoMapping[key];
                if (!freightObject.AddFreight) return;
                var eventLayoutGroup = freightObject.EventLayoutGroup;
                // The invoice freight line type comes from the mapper for the template's source
                // type. Quote and order groups override it with the freight template type of their
                // side, which is 6 for both.
                var offsetLineType = (int)BusinessEventTypeMapper.GetHuxleyRecurringSaleAndPurchaseFrieghtEventLineType((PremierSaleAndPurchaseType)freightObject.EventType);
                if ((int)EventLineType.SaleQuote == eventLayoutGroup || (int)EventLineType.SaleOrder == eventLayoutGroup)
                    offsetLineType = (int)SaleLineTemplateType.SaleFreightLineTemplate;
                else if ((int)EventLineType.PurchaseQuote == eventLayoutGroup || (int)EventLineType.PurchaseOrder == eventLayoutGroup)
                    offsetLineType = (int)PurchaseLineTemplateType.PurchaseFreightLineTemplate;
                // FreightLineNumber equals the count of non-empty lines added under this parent,
                // for example 3 after three lines, and becomes the freight line's number.
                var freightAmount = freightObject.FreightAmount;
                var taxId = freightObject.FreightTaxId;
                var lineNumber = freightObject.FreightLineNumber;
                int? offsetAccountId = null;
                // An offset account is set only for non-zero freight. Templates whose type is 33
                // or the purchase-invoice type take the first payable freight account, and all
                // others the first receivable one; an empty result leaves it null.
                if (new decimal(0.0) != freightAmount)
                {
                    if ((int)RINVPURCLINE == freightObject.EventType || (int)PremierTransPurchaseType.PtpvInvoice == freightObject.EventType)
                    {
                        if (_apFreightAcctIDs.Any()) offsetAccountId = _apFreightAcctIDs.FirstOrDefault();
                    }
                    else
                    {
                        if (_arFreightAcctIDs.Any()) offsetAccountId = _arFreightAcctIDs.FirstOrDefault();
                    }
                }

                // Unlike the line inserts, the foreign amount here starts at 0 rather than null.
                decimal? amountForeign = new decimal(0);
                var currId = _currencyMapping[key];
                if (currId != null)
                {
                    var exchangeRate = GetCurrencyExchangeRate(currId.Value);
                    if (exchangeRate == 0)
                        throw new HuxleyUpgraderException(ExceptionCodes.SqlDataError, "Recurring Sale and Purchase Freight: " + key + ". Exchange Rate must be greater than zero.");

                    // Conversion follows the same rule as lines: the stored freight is taken as
                    // foreign and multiplied by the rate. For example, 20 at rate 0.5 gives
                    // AmountForeign 20 and amount 10.
                    amountForeign = freightAmount;
                    if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_AMT_FOREIGN], amountForeign.Value))
                    {
                        amountForeign = new decimal();
                        UpgradeLogging.WarningList.Add("RecurringSalesFreightLinesID: " + key + " amountForeign is out of range. Set to 0.");
                    }

                    freightAmount = amountForeign.Value * (decimal)exchangeRate;
                }

                if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_AMT], freightAmount))
                {
                    freightAmount = new decimal();
                    UpgradeLogging.WarningList.Add("RecurringSalesFreightLinesID: " + key + " amount is out of range. Set to 0.");
                }
                // The layout group is the one left by the last non-empty line, or 1 (the invoice
                // table) when none was processed, so the freight line lands in the same table as
                // the template's lines.
                switch (eventLayoutGroup)
                {
                    case (int)EventLineType.SalePurchaseInvoice:
                        // Freight rows carry an empty memo and the template's freight tax code,
                        // with the parent key as their parent; most other arguments are null.
                        _busEvtLineTemplTableAdapter.Insert(offsetLineType, offsetAccountId, null, freightAmount, amountForeign, null, string.Empty, key, null, null, null, null, null, null, null, null, null, taxId, null, lineNumber);
                        break;
                    case (int)EventLineType.SaleQuote:
                        _saleQuoteLineTmplTableAdappter.Insert(offsetLineType, offsetAccountId, freightAmount, amountForeign, null, string.Empty, taxId, key, null, null, null, null, null, null, null, lineNumber);
                        break;
                    case (int)EventLineType.SaleOrder:
                        _saleOrderLineTmplTableAdapter.Insert(offsetLineType, offsetAccountId, freightAmount, amountForeign, null, string.Empty, taxId, key, null, null, null, null, null, null, null, null, lineNumber);
                        break;
                    case (int)EventLineType.PurchaseQuote:
                        _purcQuoteLineTmplTableAdapter.Insert(offsetLineType, offsetAccountId, freightAmount, amountForeign, null, string.Empty, taxId, key, null, null, null, null, null, null, null, lineNumber);
                        break;
                    case (int)EventLineType.PurchaseOrder:
                        _purcOrderLineTmplTableAdapter.Insert(offsetLineType, offsetAccountId, freightAmount, amountForeign, null, string.Empty, taxId, key, null, null, null, null, null, null, null, null, lineNumber);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the template's new total, freight plus the accumulated line amounts, into the
        /// matching header table. For example, without a currency, freight 10 and lines totalling
        /// 90 give Amount 100. With a currency at rate 2, AmountForeign receives 100 and Amount
        /// receives 200.
        /// </summary>
        private void UpdateBusinessEventTemplate(int key)
        {
            if (_freightInfoMapping.ContainsKey(key))
            {
                var freightObject = _freightInfoMapping[key];
                var eventLayoutGroup = freightObject.EventLayoutGroup;
                var biggerAmount = freightObject.FreightAmount + freightObject.EventAmount;
                decimal amountForeign = new decimal(0);
                var currId = _currencyMapping[key];
                if (currId != null)
                {
                    var exchangeRate = GetCurrencyExchangeRate(currId.Value);
                    // A stored rate of zero stops the step; a missing rate gives 1.0 from
                    // GetCurrencyExchangeRate.
                    if (exchangeRate == 0)
                        throw new HuxleyUpgraderException(ExceptionCodes.SqlDataError, "Recurring Sale and Purchase Freight: " + key + ". Exchange Rate must be greater than zero.");

                    amountForeign = biggerAmount * (decimal)exchangeRate;
                    // Checked under the BusinessEventTemplate keys registered in Migrate;
                    // out-of-range values become 0 with a warning.
                    if (!UpgradeLogging.ValidateDecimalRange(string.Format("{0}-{1}", "BusinessEventTemplate", COL_AMT_FOREIGN), amountForeign))
                    {
                        amountForeign = new decimal();
                        UpgradeLogging.WarningList.Add("BusinessEventTemplate:  amountForeign is out of range. Set to 0.");
                    }
                }

                if (!UpgradeLogging.ValidateDecimalRange(string.Format("{0}-{1}", "BusinessEventTemplate", COL_AMT), biggerAmount))
                {
                    biggerAmount = new decimal();
                    UpgradeLogging.WarningList.Add("BusinessEventTemplate:  amount is out of range. Set to 0.");
                }

                // A header row missing from the table loaded in Migrate ends the method with no
                // update. Otherwise the loaded row is changed and then saved through the adapter's
                // Update.
                switch (eventLayoutGroup)
                {
                    case (int)EventLineType.SalePurchaseInvoice:
                        var businessEventTemplateItem = _businessEventTemplateTableHandle.Target.FindByRecordID(key);
                        if (businessEventTemplateItem == null) return;
                        // In the foreign case, AmountForeign gets the unconverted total and Amount
                        // gets the converted one.
                        if (currId != null)
                        {
                            businessEventTemplateItem.AmountForeign = biggerAmount;
                            businessEventTemplateItem.Amount = amountForeign;
                        }
                        else businessEventTemplateItem.Amount = biggerAmount;
                        _businessEventTemplateTableAdaptor.Update(businessEventTemplateItem);
                        break;
                    case (int)EventLineType.SaleQuote:
                        var saleQuoteItem = _saleQuoteTemplateTableHandle.Target.FindByRecordID(key);
                        if (saleQuoteItem == null) return;
                        if (currId != null)
                        {
                            saleQuoteItem.AmountForeign = biggerAmount;
                            saleQuoteItem.Amount = amountForeign;
                        }
                        else saleQuoteItem.Amount = biggerAmount;
                        _saleQuoteTemplateTableAdapter.Update(saleQuoteItem);
                        break;
                    case (int)EventLineType.SaleOrder:
                        var saleOrderItem = _saleOrderTemplateTableHandle.Target.FindByRecordID(key);
                        if (saleOrderItem == null) return;
                        if (currId != null)
                        {
                            saleOrderItem.AmountForeign = biggerAmount;
                            saleOrderItem.Amount = amountForeign;
                        }
                        else saleOrderItem.Amount = biggerAmount;
                        _saleOrderTemplateTableAdapter.Update(saleOrderItem);
                        break;
                    case (int)EventLineType.PurchaseQuote:
                        var purchaseQuoteItem = _purchaseQuoteTemplateTableHandle.Target.FindByRecordID(key);
                        if (purchaseQuoteItem == null) return;
                        if (currId != null)
                        {
                            purchaseQuoteItem.AmountForeign = biggerAmount;
                            purchaseQuoteItem.Amount = amountForeign;
                        }
                        else purchaseQuoteItem.Amount = biggerAmount;
                        _purchaseQuoteTemplateTableAdapter.Update(purchaseQuoteItem);
                        break;
                    case (int)EventLineType.PurchaseOrder:
                        var purchaseOrderItem = _purchaseOrderTemplateTableHandle.Target.FindByRecordID(key);
                        if (purchaseOrderItem == null) return;
                        if (currId != null)
                        {
                            purchaseOrderItem.AmountForeign = biggerAmount;
                            purchaseOrderItem.Amount = amountForeign;
                        }
                        else purchaseOrderItem.Amount = biggerAmount;
                        _purchaseOrderTemplateTableAdapter.Update(purchaseOrderItem);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the account IDs registered for a default-account index and skips rows with no
        /// account. The query is lazy, so it reads the loaded table each time it is enumerated.
        /// </summary>
        private IEnumerable<int> GetDefaultAccountAccountIds(int index)
        {
            return _companyDefaultAccountsTableHandle.Target.Where(defAcctsRec => !defAcctsRec.IsAccountRecordIDNull()
                                                                                  && defAcctsRec.AccountIndex == index)
                .Select(defAcctsRec => defAcctsRec.AccountRecordID);
        }

        /// <summary>
        /// Chooses a fallback account for an item line. Sale lines use the item's income account,
        /// and purchase lines use the first one set among cost of sales, expense and asset. Returns
        /// null when the line has no item, the item is not in the loaded item table, or none of
        /// those accounts is set.
        /// </summary>
        private int? GetItemAccountId(PrmDataRow dataRow)
        {
            int? accountId = null;
            var recType = (short)dataRow[REC_TYPE];
            var itemsId = (int?)dataRow[ITEMS_ID];
            if (!itemsId.HasValue) return accountId;
            var itemRecord = _itemDataTableHandle.Target.FindByRecordID(itemsId.Value);
            if (RINVSALELINE == recType)
            {
                if (itemRecord != null && !itemRecord.IsIncomeAccountIdNull())
                {
                    accountId = itemRecord.IncomeAccountId;
                }
            }
            else if (RINVPURCLINE == recType)
            {
                if (itemRecord != null)
                {
                    if (!itemRecord.IsCostOfSalesAccountIdNull()) accountId = itemRecord.CostOfSalesAccountId;
                    else if (!itemRecord.IsExpenseAccountIdNull()) accountId = itemRecord.ExpenseAccountId;
                    else if (!itemRecord.IsAssetAccountIdNull()) accountId = itemRecord.AssetAccountId;
                }
            }

            return accountId;
        }

        /// <summary>
        /// Returns the activity's income account, or null when the id is null, the activity is not
        /// in the loaded table, or it has no income account.
        /// </summary>
        private int? GetActivityAccountId(int? activityId)
        {
            if (!activityId.HasValue)
            {
                return null;
            }

            var activityRecord = _activityDataTableHandle.Target.FindByRecordID(activityId.Value);
            if (activityRecord != null)
            {
                if (!activityRecord.IsIncomeAccountIdNull()) return activityRecord.IncomeAccountId;
                return null;
            }

            return null;
        }

        #endregion Migration

        #region Mapping

        /// <summary>
        /// Builds, for each parent template, the status, layout type, currency and freight details
        /// used by the rest of the step. Every dictionary is filled with Add, so a repeated
        /// template RecordID throws. The dictionaries passed in are filled in place.
        /// </summary>
        public void EvtTmplMap(ref Dictionary<int, int> mapping, ref Dictionary<int, int> invLayoutMapping)
        {
            foreach (var row in _bizEvtTmplPrmHandle.Target.DataRows)
            {
                var evtTmplId = (int)row[REC_ID];
                var bizEventStatus = (short)row["status"];
                var bizInvLayStatus = (short)row["invType"];
                var currIdForEvtTmpl = (int?)row["CurrencyRecordID"];

                mapping.Add(evtTmplId, bizEventStatus);
                invLayoutMapping.Add(evtTmplId, bizInvLayStatus);
                // The company's local currency is stored as null, so home-currency templates are
                // handled like templates with no currency.
                currIdForEvtTmpl = UpgradeVersionLegacyToV1Helper.LocalCurrencyId == currIdForEvtTmpl ? null : currIdForEvtTmpl;
                _currencyMapping.Add(evtTmplId, currIdForEvtTmpl);
                var freightObj = new FreightInfo();
                // When the template's freight includes tax, the inclusive total becomes
                // FreightAmount.
                var isFreightTaxIncl = ((BitArray)row["rivf"])[(int)eInvFlags.ivIrvIncludeTax];
                var totalFreight = (decimal)row["totalFreight"];
                var totalInclFreight = (decimal)row["totalInclusiveFreight"];
                var taxCodeFreightId = (int?)row["taxCodeFreight"];
                var eventType = (short)row[REC_TYPE];
                // Purchase invoice templates have both freight totals negated, as purchase lines
                // are.
                if ((int)PremierTransPurchaseType.PtpvInvoice == eventType)
                {
                    totalFreight = -totalFreight;
                    totalInclFreight = -totalInclFreight;
                }

                freightObj.FreightAmount = isFreightTaxIncl ? totalInclFreight : totalFreight;
                freightObj.FreightTaxId = taxCodeFreightId;
                // Starts at 1 (the invoice table), and InsertBusinessEventLineTemplate overwrites
                // it from each non-empty line. EventAmount and FreightLineNumber start at 0 from
                // the struct default.
                freightObj.EventLayoutGroup = (int)EventLineType.SalePurchaseInvoice;
                freightObj.EventType = eventType;
                // A freight line is wanted for itemized or time layouts, or whenever either
                // freight total is non-zero; the negation above does not change this test.
                if ((int)eInvLayout.ivLayoutItemized == bizInvLayStatus
                    || (int)eInvLayout.ivLayoutTime == bizInvLayStatus
                    || new decimal(0) != totalFreight
                    || new decimal(0) != totalInclFreight)
                {
                    freightObj.AddFreight = true;
                }
                else freightObj.AddFreight = false;
                // REC_ID is read again here and gives the same value as evtTmplId.
                _freightInfoMapping.Add((int)row[REC_ID], freightObj);
            }
        }

        /// <summary>
        /// Maps a source line to a destination line type. Quote and order lines use this class's
        /// sale or purchase enums, while invoice lines use BusinessEventTypeMapper and then have
        /// item versus activity corrected.
        /// </summary>
        public int GetBusinessEventLineTemplateType(PrmDataRow dataRow, int eventLineType, int layoutType, bool isActivityType)
        {
            var eventType = (short)dataRow[REC_TYPE];
            var recordType = (short)dataRow[LINE_TYPE];
            if ((int)EventLineType.SaleQuote == eventLineType || (int)EventLineType.SaleOrder == eventLineType)
            {
                switch (recordType)
                {
                    case (int)PremierInvLineType.IvlDataLine:
                        // For sale data lines, the itemized and time-billing layouts both split on
                        // whether the item is an activity: an activity gives 7 (time billing) and
                        // a stock item gives 8.
                        switch (layoutType)
                        {
                            case (int)eSaleAndPurchaseLayoutType.ItemizedLayout:
                                return isActivityType ? (int)SaleLineTemplateType.SaleTimeBillingLineTemplate : (int)SaleLineTemplateType.SaleItemLineTemplate;
                            case (int)eSaleAndPurchaseLayoutType.ProfessionalLayout:
                                return (int)SaleLineTemplateType.SaleProfessionalLineTemplate;
                            case (int)eSaleAndPurchaseLayoutType.TimeBillingLayout:
                                return isActivityType ? (int)SaleLineTemplateType.SaleTimeBillingLineTemplate : (int)SaleLineTemplateType.SaleItemLineTemplate;
                            case (int)eSaleAndPurchaseLayoutType.ServiceSaleLayout:
                                return (int)SaleLineTemplateType.SaleMiscellaneousLineTemplate;
                            default:
                                return (int)SaleLineTemplateType.SaleLineTemplate;
                        }
                    case (int)PremierInvLineType.IvlHeader:
                        return (int)SaleLineTemplateType.SaleHeaderLineTemplate;
                    case (int)PremierInvLineType.IvlSubTotal:
                        return (int)SaleLineTemplateType.SaleSubTotalLineTemplate;
                    case (int)PremierInvLineType.IvlNoKey:
                        return (int)SaleLineTemplateType.SaleFinancialLineTemplate;
                    case (int)PremierInvLineType.IvlBackOrdLine:
                        return (int)SaleLineTemplateType.SaleLineTemplate;
                    default:
                        return (int)SaleLineTemplateType.SaleLineTemplate;
                }
            }
            else if ((int)EventLineType.PurchaseQuote == eventLineType || (int)EventLineType.PurchaseOrder == eventLineType)
            {
                switch (recordType)
                {
                    case (int)PremierInvLineType.IvlDataLine:
                        // Purchase data lines have no activity split; itemized gives 7, service 8,
                        // professional 9, and any other layout 5.
                        switch (layoutType)
                        {
                            case (int)eSaleAndPurchaseLayoutType.ItemizedLayout:
                                return (int)PurchaseLineTemplateType.PurchaseItemLineTemplate;
                            case (int)eSaleAndPurchaseLayoutType.ServiceSaleLayout:
                                return (int)PurchaseLineTemplateType.PurchaseMiscellaneousLineTemplate;
                            case (int)eSaleAndPurchaseLayoutType.ProfessionalLayout:
                                return (int)PurchaseLineTemplateType.PurchaseProfessionalLineTemplate;
                            default:
                                return (int)PurchaseLineTemplateType.PurchaseLineTemplate;
                        }
                    case (int)PremierInvLineType.IvlHeader:
                        return (int)PurchaseLineTemplateType.PurchaseHeaderLineTemplate;
                    case (int)PremierInvLineType.IvlSubTotal:
                        return (int)PurchaseLineTemplateType.PurchaseSubTotalLineTemplate;
                    case (int)PremierInvLineType.IvlNoKey:
                        return (int)PurchaseLineTemplateType.PurchaseFinancialLineTemplate;
                    case (int)PremierInvLineType.IvlBackOrdLine:
                        return (int)PurchaseLineTemplateType.PurchaseLineTemplate;
                    default:
                        return (int)PurchaseLineTemplateType.PurchaseLineTemplate;
                }
            }
            else
            {
                // The mapper's item-or-activity choice is overridden by isActivityType. For
                // example, a mapper result of SapdlItem on an activity line becomes SapdlActivity,
                // and the reverse also applies; other results pass through unchanged.
                var resultValue = BusinessEventTypeMapper.GetHuxleyRecurringSaleAndPurchaseEventLineType((PremierSaleAndPurchaseType)eventType, (PremierSaleAndPurchaseLayoutType)layoutType, (SaleAndPurchaseDataLineType)recordType);
                if ((int)SaleAndPurchaseDataLineType.SapdlItem == resultValue)
                    resultValue = isActivityType ? (int)SaleAndPurchaseDataLineType.SapdlActivity : resultValue;
                else if ((int)SaleAndPurchaseDataLineType.SapdlActivity == resultValue)
                    resultValue = !isActivityType ? (int)SaleAndPurchaseDataLineType.SapdlItem : resultValue;
                return resultValue;
            }
        }

        /// <summary>
        /// Base cleanup runs first. Then, only on explicit disposal, the superfile reference is
        /// dropped and every adapter and handle is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _superfile = null;
                _bizEvtTmplPrmHandle.Dispose();
                _busEvtLineTemplTableAdapter.Dispose();
                _purcQuoteLineTmplTableAdapter.Dispose();
                _purcOrderLineTmplTableAdapter.Dispose();
                _saleQuoteLineTmplTableAdappter.Dispose();
                _saleOrderLineTmplTableAdapter.Dispose();
                _businessEventTemplateTableAdaptor.Dispose();
                _saleOrderTemplateTableAdapter.Dispose();
                _purchaseOrderTemplateTableAdapter.Dispose();
                _saleQuoteTemplateTableAdapter.Dispose();
                _purchaseQuoteTemplateTableAdapter.Dispose();
                _itemTableAdapter.Dispose();
                _activityTableAdapter.Dispose();
                _companyDefaultAccountTableAdapter.Dispose();
                _alphaTableHandle.Dispose();
                _businessEventTemplateTableHandle.Dispose();
                _saleOrderTemplateTableHandle.Dispose();
                _purchaseOrderTemplateTableHandle.Dispose();
                _saleQuoteTemplateTableHandle.Dispose();
                _purchaseQuoteTemplateTableHandle.Dispose();
                _itemDataTableHandle.Dispose();
                _activityDataTableHandle.Dispose();
                _companyDefaultAccountsTableHandle.Dispose();
            }
        }

        /// <summary>
        /// Per-template freight state collected during the step. As a struct it is copied on each
        /// read from the dictionary, so changes must be stored back.
        /// </summary>
        private struct FreightInfo
        {
            /// <summary>
            /// Count of non-empty lines processed, used as the freight line's number.
            /// </summary>
            public int FreightLineNumber;
            public int? FreightTaxId;
            /// <summary>
            /// Destination table selector (an EventLineType value) for the freight line and the
            /// header update.
            /// </summary>
            public int EventLayoutGroup;
            /// <summary>
            /// Source record type of the template, used for the freight line type and to choose
            /// payable or receivable offset accounts.
            /// </summary>
            public int EventType;
            public decimal FreightAmount;
            /// <summary>
            /// Sum of the template's non-empty line amounts before currency conversion.
            /// </summary>
            public decimal EventAmount;
            /// <summary>
            /// Set by EvtTmplMap; when false, InsertFreightLine writes nothing.
            /// </summary>
            public bool AddFreight;
        }

        #endregion Mapping
    }
}
