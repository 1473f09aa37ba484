/*
 * Migrates the freight part of a legacy sale-and-purchase record into one new line row, and the
 * table it goes to depends on whether the record is a sale or a purchase and on its status.
 * MigrateEvent checks that the record has freight, gathers its tax information, sets the shared
 * currency state and hands off to one Create method. The matching PersistEvent overload then
 * writes that row. Each Create method fills the line type, next line number, freight amount,
 * default freight account, parent id and tax fields, then updates the tax transaction's basis.
 * InitialiseTask must run before any event is migrated, because it gives the adapters their
 * connection, attaches the tables rows are created in and loads both freight account ids.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using Huxley.API;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderLineAutoInsertDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteLineAutoInsertDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleOrderLineAutoInsertDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteLineAutoInsertDataSetTableAdapters;
    using VALNEVIK.Huxley.UpgradeUtility.EntityDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.General;

    /// <summary>
    /// Handles the migration of a sale line and purchase line for freight
    /// </summary>
    public class SalePurchaseFreightLineMigrationTask : BaseSaleAndPurchaseEventMigrationTask
    {
        /// <summary>
        /// Each line table is kept as a pair: a handle owning the in-memory data table that new
        /// rows are created in and added to, and a table adapter that writes those rows to the
        /// database.
        /// </summary>
        private readonly DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable> _businessEventLineTableHandle = new DisposableHandle<BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable>();
        /// <summary>
        /// Replaced with a fresh adapter on every PersistEvent call, so Dispose releases whichever
        /// instance was created last.
        /// </summary>
        private BusinessEventLineTableAdapter _businessEventLineTableAdaptor = null!;

        private readonly DisposableHandle<SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable> _saleOrderLineTableHandle = new DisposableHandle<SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable>();
        private SaleOrderLineTableAdapter _saleOrderLineTableAdaptor = null!;

        private readonly DisposableHandle<SaleQuoteLineAutoInsertDataSet.SaleQuoteLineDataTable> _saleQuoteLineTableHandle = new DisposableHandle<SaleQuoteLineAutoInsertDataSet.SaleQuoteLineDataTable>();
        private SaleQuoteLineTableAdapter _saleQuoteLineTableAdaptor = null!;

        private readonly DisposableHandle<PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable> _purchaseOrderLineTableHandle = new DisposableHandle<PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable>();
        private PurchaseOrderLineTableAdapter _purchaseOrderLineTableAdaptor = null!;

        private readonly DisposableHandle<PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable> _purchaseQuoteLineTableHandle = new DisposableHandle<PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable>();
        private PurchaseQuoteLineTableAdapter _purchaseQuoteLineTableAdaptor = null!;
        
        /// <summary>
        /// Static, so the value is shared by every instance of this task; both account ids are
        /// loaded by InitialiseTask and stay null when the default account map has no entry for
        /// their key.
        /// </summary>
        private static int? _arFreightAcctId;
        private static int? _apFreightAcctId;
        /// <summary>
        /// Per-event currency state, reset at the start of each migrated row in MigrateEvent and
        /// read by the Create methods and MigrateTaxLineProperties, so those must only run after
        /// MigrateEvent has set it for the current row.
        /// </summary>
        private static bool _isMulticurrency;
        private static decimal _exchangeRate;

        /// <summary>
        /// Initializes a new instance of the <see cref="SalePurchaseFreightLineMigrationTask" /> class.
        /// </summary>
        public SalePurchaseFreightLineMigrationTask()
        {
            // Adapters are created without a connection; InitialiseTask assigns it later.
            this._businessEventLineTableAdaptor = new BusinessEventLineTableAdapter();
            this._saleOrderLineTableAdaptor = new SaleOrderLineTableAdapter();
            this._saleQuoteLineTableAdaptor = new SaleQuoteLineTableAdapter();
            this._purchaseOrderLineTableAdaptor = new PurchaseOrderLineTableAdapter();
            this._purchaseQuoteLineTableAdaptor = new PurchaseQuoteLineTableAdapter();
        }

        /// <inheritdoc cref="BaseSaleAndPurchaseEventMigrationTask.InitialiseTask" />
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            // The base task is initialised first so that its connection and shared state exist
            // before this class attaches its own tables.
            base.InitialiseTask(dbConnection);

            this._businessEventLineTableAdaptor.Connection = dbConnection;
            // Attaching a new empty table gives the Create methods a schema to build rows from and
            // the PersistEvent methods a table to add them to.
            this._businessEventLineTableHandle.Attach(new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable());

            this._saleOrderLineTableAdaptor.Connection = dbConnection;
            this._saleOrderLineTableHandle.Attach(new SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable());

            this._saleQuoteLineTableAdaptor.Connection = dbConnection;
            this._saleQuoteLineTableHandle.Attach(new SaleQuoteLineAutoInsertDataSet.SaleQuoteLineDataTable());

            this._purchaseOrderLineTableAdaptor.Connection = dbConnection;
            this._purchaseOrderLineTableHandle.Attach(new PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable());

            this._purchaseQuoteLineTableAdaptor.Connection = dbConnection;
            this._purchaseQuoteLineTableHandle.Attach(new PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable());

            // Both lookups go through the default account map and give null when the key is
            // absent, which makes the Create methods store a null account id.
            _arFreightAcctId = GetDefaultAccountAccountId(9);
            _apFreightAcctId = GetDefaultAccountAccountId(16);
        }

        /// <summary>
        /// Migrates a single row
        /// </summary>
        /// <param name="saleAndPurchaseRow">The sale and purchase row we are attempting to migrate</param>
        /// <returns>
        ///   A number that represents the number of rows that were migrated.  NULL means the method has no idea how many rows were migrated
        /// </returns>
        public int? MigrateEvent(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            // Never assigned after this, so every path through the method returns null.
            int? processedResult = null;

            // Rows that are null or have no freight skip all work and the method returns null.
            if (this.CanMigrate(saleAndPurchaseRow))
            {
                // Tax information is fetched once and passed to whichever Create method runs, so
                // the line and its tax transaction use the same rows.
                IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows = this.GetTaxInformationByEventRecordId(saleAndPurchaseRow.RecordID);

                if (!saleAndPurchaseRow.IsTaxCodeRecordIdNull())
                {
                    // Freight tax setup happens only when the record carries a tax code, matching
                    // the guard in MigrateTaxLineProperties.
                    this.InitializeFreightTaxInfo(saleAndPurchaseRow.RecordID);
                }

                // Sales collect tax and purchases pay it; MigrateTaxLineProperties negates the
                // freight amounts for collected tax.
                bool isTaxCollected = !saleAndPurchaseRow.IsPurchase;

                // Reset on every call because the fields are static; without this a home-currency
                // row would inherit the previous row's foreign settings.
                _isMulticurrency = false;
                _exchangeRate = 0;
                // Multicurrency applies only when the row has a currency tag and that tag resolves
                // to a foreign currency id.
                if (!saleAndPurchaseRow.IsCurrencyTagRecordIdNull() && this.GetForeignCurrencyId(saleAndPurchaseRow.CurrencyTagRecordId).HasValue)
                {
                    var currencyExchangeRate = this.GetCurrencyExchangeRate(saleAndPurchaseRow.CurrencyTagRecordId);
                    // The rate is stored before the zero check, but a zero rate stops the
                    // migration with an exception, so no line is built with it.
                    _exchangeRate = currencyExchangeRate;
                    if (currencyExchangeRate == 0.0m)
                    {
                        throw new HuxleyUpgraderException(ExceptionCodes.BadTransaction, $"Sale and Purchase Transaction: {saleAndPurchaseRow.RecordID}. Exchange Rate must be greater than zero.", Array.Empty<object>());
                    }

                    _isMulticurrency = true;
                }

                // Dispatch order: a sale invoice becomes a sale order line, a sale quote a sale
                // quote line, a purchase invoice or shipped-not-invoiced purchase a purchase order
                // line, and a purchase quote a purchase quote line. Every other status falls
                // through to a business event line.
                if (!saleAndPurchaseRow.IsPurchase && saleAndPurchaseRow.Status == (int)SaleAndPurchaseStatus.Invoice)
                {
                    var saleOrderLine = this.CreateSaleOrderLine(saleAndPurchaseRow, taxInformationRows, isTaxCollected);
                    this.PersistEvent(saleOrderLine);
                    return processedResult;
                }

                if (!saleAndPurchaseRow.IsPurchase && saleAndPurchaseRow.Status == (int)SaleAndPurchaseStatus.Quote)
                {
                    var saleQuoteLine = this.CreateSaleQuoteLine(saleAndPurchaseRow, taxInformationRows, isTaxCollected);
                    this.PersistEvent(saleQuoteLine);
                    return processedResult;
                }

                if ((saleAndPurchaseRow.IsPurchase && saleAndPurchaseRow.Status == (int)SaleAndPurchaseStatus.Invoice)
                    || (saleAndPurchaseRow.IsPurchase && saleAndPurchaseRow.Status == (int)SaleAndPurchaseStatus.ShippedNotInvoiced))
                {
                    var purchaseOrderLine = this.CreatePurchaseOrderLine(saleAndPurchaseRow, taxInformationRows, isTaxCollected);
                    this.PersistEvent(purchaseOrderLine);
                    return processedResult;
                }

                if (saleAndPurchaseRow.IsPurchase && saleAndPurchaseRow.Status == (int)SaleAndPurchaseStatus.Quote)
                {
                    var purchaseQuoteLine = this.CreatePurchaseQuoteLine(saleAndPurchaseRow, taxInformationRows, isTaxCollected);
                    this.PersistEvent(purchaseQuoteLine);
                    return processedResult;
                }

                // Reached for any status not matched above, on either a sale or a purchase.
                var businessEvent = this.CreateBusinessEventLine(saleAndPurchaseRow, taxInformationRows, isTaxCollected);
                this.PersistEvent(businessEvent);
            }

            return processedResult;
        }

        /// <summary>
        /// A null row is ignored. Otherwise the row is added to the attached table, the identity
        /// for the BusinessEventLine table is updated on the current adapter's connection, and a
        /// new adapter on SqlDbConnection writes the change. This overload passes the whole table
        /// to Update, which writes every pending change in it, while the other overloads pass only
        /// the new row.
        /// </summary>
        protected void PersistEvent(BusinessEventLineAutoInsertDataSet.BusinessEventLineRow? businessEventLine)
        {
            if (businessEventLine is not null)
            {
                this._businessEventLineTableHandle.Target.Rows.Add(businessEventLine);
                MigrateStepHelpers.UpdateIdentityForTable("BusinessEventLine", this._businessEventLineTableAdaptor.Connection);
                this._businessEventLineTableAdaptor = new BusinessEventLineTableAdapter { Connection = this.SqlDbConnection };
                this._businessEventLineTableAdaptor.Update(this._businessEventLineTableHandle.Target);
            }
        }

        /// <summary>
        /// Same sequence as the other overloads: add the row, update the SaleOrderLine identity,
        /// then write just this row through a new adapter bound to SqlDbConnection.
        /// </summary>
        protected void PersistEvent(SaleOrderLineAutoInsertDataSet.SaleOrderLineRow? row)
        {
            if (row is not null)
            {
                this._saleOrderLineTableHandle.Target.Rows.Add(row);
                MigrateStepHelpers.UpdateIdentityForTable("SaleOrderLine", this._saleOrderLineTableAdaptor.Connection);
                this._saleOrderLineTableAdaptor = new SaleOrderLineTableAdapter { Connection = this.SqlDbConnection };
                this._saleOrderLineTableAdaptor.Update(row);
            }
        }

        /// <summary>
        /// Adds the row to the attached table, updates the SaleQuoteLine identity and writes only
        /// this row through a new adapter; a null row does nothing.
        /// </summary>
        protected void PersistEvent(SaleQuoteLineAutoInsertDataSet.SaleQuoteLineRow? row)
        {
            if (row is not null)
            {
                this._saleQuoteLineTableHandle.Target.Rows.Add(row);
                MigrateStepHelpers.UpdateIdentityForTable("SaleQuoteLine", this._saleQuoteLineTableAdaptor.Connection);
                this._saleQuoteLineTableAdaptor = new SaleQuoteLineTableAdapter { Connection = this.SqlDbConnection };
                this._saleQuoteLineTableAdaptor.Update(row);
            }
        }

        /// <summary>
        /// Adds the row to the attached table, updates the PurchaseOrderLine identity and writes
        /// only this row through a new adapter; a null row does nothing.
        /// </summary>
        protected void PersistEvent(PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineRow? row)
        {
            if (row is not null)
            {
                this._purchaseOrderLineTableHandle.Target.Rows.Add(row);
                MigrateStepHelpers.UpdateIdentityForTable("PurchaseOrderLine", this._purchaseOrderLineTableAdaptor.Connection);
                this._purchaseOrderLineTableAdaptor = new PurchaseOrderLineTableAdapter { Connection = this.SqlDbConnection };
                this._purchaseOrderLineTableAdaptor.Update(row);
            }
        }

        /// <summary>
        /// Adds the row to the attached table, updates the PurchaseQuoteLine identity and writes
        /// only this row through a new adapter; a null row does nothing.
        /// </summary>
        protected void PersistEvent(PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineRow? row)
        {
            if (row is not null)
            {
                this._purchaseQuoteLineTableHandle.Target.Rows.Add(row);
                MigrateStepHelpers.UpdateIdentityForTable("PurchaseQuoteLine", this._purchaseQuoteLineTableAdaptor.Connection);
                this._purchaseQuoteLineTableAdaptor = new PurchaseQuoteLineTableAdapter { Connection = this.SqlDbConnection };
                this._purchaseQuoteLineTableAdaptor.Update(row);
            }
        }

        /// <summary>
        /// Builds, but does not save, a business event line for the freight. It is the only Create
        /// method that chooses between the AP and AR freight accounts from IsPurchase, because it
        /// serves both sales and purchases.
        /// </summary>
        protected BusinessEventLineAutoInsertDataSet.BusinessEventLineRow CreateBusinessEventLine(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var businessEventLine = this._businessEventLineTableHandle.Target.NewBusinessEventLineRow();

            var lineType = BusinessEventTypeMapper.GetHuxleySaleAndPurchaseFrieghtEventLineType(saleAndPurchase);

            businessEventLine.Type = lineType;
            // The line number is found by querying existing BusinessEventLine rows whose parent id
            // equals the legacy RecordID.
            businessEventLine.LineNumber = this.GetNextLineNumber("BusinessEvent", saleAndPurchase.RecordID);
            businessEventLine.Amount = saleAndPurchase.TotalFreight;
            
            if (saleAndPurchase.IsPurchase)
            {
                if (_apFreightAcctId.HasValue)
                {
                    businessEventLine.AccountId = _apFreightAcctId.Value;
                }
                else
                {
                    // With no default freight account in the map, the account column is left null
                    // instead of set to a value.
                    businessEventLine.SetAccountIdNull();
                }
            }
            else
            {
                if (_arFreightAcctId.HasValue)
                {
                    businessEventLine.AccountId = _arFreightAcctId.Value;
                }
                else
                {
                    businessEventLine.SetAccountIdNull();
                }
            }
            
            businessEventLine.ParentBusinessEventId = saleAndPurchase.MigratedEventRecordId;
            businessEventLine.IsReimbursed = false;

            // This must run before AmountForeign is read below. It only sets TaxTransactionId when
            // the record has a tax code and a tax transaction id comes back.
            this.MigrateTaxLineProperties(saleAndPurchase, businessEventLine, taxInformationRows, isTaxCollected);

            // The foreign amount is zero for home-currency rows. For example, a foreign row with
            // TotalFreightForeign 80 gets AmountForeign 80, while a home row gets 0.
            businessEventLine.AmountForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : 0;

            // Only lines linked to a tax transaction update its basis.
            if (businessEventLine.IsTaxTransactionIdNull() == false)
            {
                bool isIpl = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, (int)VersionLegacyItemHelper.IvfMask.IPL);
                // The basis uses the foreign amount in multicurrency mode, so the example foreign
                // row passes 80 and a home row with TotalFreight 50 passes 50.
                var lineAmount = _isMulticurrency ? businessEventLine.AmountForeign : businessEventLine.Amount;
                this.UpdateTaxTransactionTaxBasis(businessEventLine.TaxTransactionId, lineAmount, isIpl, taxInformationRows);
            }


            return businessEventLine;
        }

        /// <summary>
        /// Builds an unsaved sale order line for an invoiced sale, always using the AR freight
        /// account, and links it to the migrated parent sale order.
        /// </summary>
        protected SaleOrderLineAutoInsertDataSet.SaleOrderLineRow CreateSaleOrderLine(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var saleOrderLine = this._saleOrderLineTableHandle.Target.NewSaleOrderLineRow();
            var lineType = BusinessEventTypeMapper.GetHuxleySaleAndPurchaseFrieghtEventLineType(saleAndPurchase);

            saleOrderLine.Type = lineType;
            saleOrderLine.LineNumber = this.GetNextLineNumber("SaleOrder", saleAndPurchase.RecordID);
            saleOrderLine.Amount = saleAndPurchase.TotalFreight;
            
            if (_arFreightAcctId.HasValue)
            {
                saleOrderLine.AccountId = _arFreightAcctId.Value;
            }
            else
            {
                saleOrderLine.SetAccountIdNull();
            }

            saleOrderLine.ParentSaleOrderId = saleAndPurchase.MigratedEventRecordId;

            // Tax fields are set before AmountForeign, and AmountForeign must be set before the
            // basis update below reads it.
            this.MigrateTaxLineProperties(saleAndPurchase, saleOrderLine, taxInformationRows, isTaxCollected);

            saleOrderLine.AmountForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : 0;

            if (saleOrderLine.IsTaxTransactionIdNull() == false)
            {
                bool isIpl = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, (int)VersionLegacyItemHelper.IvfMask.IPL);
                var lineAmount = _isMulticurrency ? saleOrderLine.AmountForeign : saleOrderLine.Amount;
                this.UpdateTaxTransactionTaxBasis(saleOrderLine.TaxTransactionId, lineAmount, isIpl, taxInformationRows);
            }

            return saleOrderLine;
        }

        /// <summary>
        /// Builds an unsaved sale quote line for a quoted sale with the AR freight account,
        /// following the same steps as the sale order line.
        /// </summary>
        protected SaleQuoteLineAutoInsertDataSet.SaleQuoteLineRow CreateSaleQuoteLine(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var saleQuoteLine = this._saleQuoteLineTableHandle.Target.NewSaleQuoteLineRow();
            var lineType = BusinessEventTypeMapper.GetHuxleySaleAndPurchaseFrieghtEventLineType(saleAndPurchase);

            saleQuoteLine.Type = lineType;
            saleQuoteLine.LineNumber = this.GetNextLineNumber("SaleQuote", saleAndPurchase.RecordID);
            saleQuoteLine.Amount = saleAndPurchase.TotalFreight;
            
            if (_arFreightAcctId.HasValue)
            {
                saleQuoteLine.AccountId = _arFreightAcctId.Value;
            }
            else
            {
                saleQuoteLine.SetAccountIdNull();
            }

            saleQuoteLine.ParentSaleQuoteId = saleAndPurchase.MigratedEventRecordId;

            this.MigrateTaxLineProperties(saleAndPurchase, saleQuoteLine, taxInformationRows, isTaxCollected);

            saleQuoteLine.AmountForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : 0;

            if (saleQuoteLine.IsTaxTransactionIdNull() == false)
            {
                bool isIpl = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, (int)VersionLegacyItemHelper.IvfMask.IPL);
                var lineAmount = _isMulticurrency ? saleQuoteLine.AmountForeign : saleQuoteLine.Amount;
                this.UpdateTaxTransactionTaxBasis(saleQuoteLine.TaxTransactionId, lineAmount, isIpl, taxInformationRows);
            }

            return saleQuoteLine;
        }

        /// <summary>
        /// Builds an unsaved purchase order line for a purchase that is invoiced or shipped but not
        /// invoiced, using the AP freight account.
        /// </summary>
        protected PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineRow CreatePurchaseOrderLine(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var purchaseOrderLine = this._purchaseOrderLineTableHandle.Target.NewPurchaseOrderLineRow();
            var lineType = BusinessEventTypeMapper.GetHuxleySaleAndPurchaseFrieghtEventLineType(saleAndPurchase);

            purchaseOrderLine.Type = lineType;
            purchaseOrderLine.LineNumber = this.GetNextLineNumber("PurchaseOrder", saleAndPurchase.RecordID);
            purchaseOrderLine.Amount = saleAndPurchase.TotalFreight;
            
            if (_apFreightAcctId.HasValue)
            {
                purchaseOrderLine.AccountId =  _apFreightAcctId.Value;
            }
            else
            {
                purchaseOrderLine.SetAccountIdNull();
            }

            purchaseOrderLine.ParentPurchaseOrderId = saleAndPurchase.MigratedEventRecordId;

            this.MigrateTaxLineProperties(saleAndPurchase, purchaseOrderLine, taxInformationRows, isTaxCollected);

            purchaseOrderLine.AmountForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : 0;

            if (purchaseOrderLine.IsTaxTransactionIdNull() == false)
            {
                bool isIpl = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, (int)VersionLegacyItemHelper.IvfMask.IPL);
                var lineAmount = _isMulticurrency ? purchaseOrderLine.AmountForeign : purchaseOrderLine.Amount;
                this.UpdateTaxTransactionTaxBasis(purchaseOrderLine.TaxTransactionId, lineAmount, isIpl, taxInformationRows);
            }

            return purchaseOrderLine;
        }

        /// <summary>
        /// Builds an unsaved purchase quote line with the AP freight account. Here AmountForeign is
        /// set before the tax fields instead of after, but it is still in place before the basis
        /// update reads it.
        /// </summary>
        protected PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineRow CreatePurchaseQuoteLine(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            var purchaseQuoteLine = this._purchaseQuoteLineTableHandle.Target.NewPurchaseQuoteLineRow();
            var lineType = BusinessEventTypeMapper.GetHuxleySaleAndPurchaseFrieghtEventLineType(saleAndPurchase);

            purchaseQuoteLine.Type = lineType;
            purchaseQuoteLine.LineNumber = this.GetNextLineNumber("PurchaseQuote", saleAndPurchase.RecordID);
            purchaseQuoteLine.Amount = saleAndPurchase.TotalFreight;
            purchaseQuoteLine.AmountForeign = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : 0;

            if (_apFreightAcctId.HasValue)
            {
                purchaseQuoteLine.AccountId =  _apFreightAcctId.Value;
            }
            else
            {
                purchaseQuoteLine.SetAccountIdNull();
            }

            purchaseQuoteLine.ParentPurchaseQuoteId = saleAndPurchase.MigratedEventRecordId;

            this.MigrateTaxLineProperties(saleAndPurchase, purchaseQuoteLine, taxInformationRows, isTaxCollected);

            if (purchaseQuoteLine.IsTaxTransactionIdNull() == false)
            {
                bool isIpl = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, (int)VersionLegacyItemHelper.IvfMask.IPL);
                var lineAmount = _isMulticurrency ? purchaseQuoteLine.AmountForeign : purchaseQuoteLine.Amount;
                this.UpdateTaxTransactionTaxBasis(purchaseQuoteLine.TaxTransactionId, lineAmount, isIpl, taxInformationRows);
            }

            return purchaseQuoteLine;
        }

        /// <summary>
        /// Does nothing when the record has no tax code. Otherwise it chooses the foreign or home
        /// freight amounts and negates them when tax is collected. It then sets the sale flag,
        /// freight tax info and currency info on the task before migrating the tax transaction, and
        /// copies any id that comes back onto the line.
        /// </summary>
        protected void MigrateTaxLineProperties(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchase, ISaleAndPurchaseTaxEventLine eventLineRow, IEnumerable<TaxInformationDataSet.TaxInformationRow> taxInformationRows, bool isTaxCollected)
        {
            if (!saleAndPurchase.IsTaxCodeRecordIdNull())
            {
                decimal taxBasis = _isMulticurrency ? saleAndPurchase.TotalFreightForeign : saleAndPurchase.TotalFreight;
                decimal totalInclusiveFreight = _isMulticurrency ? saleAndPurchase.TotalInclusiveFreightForeign : saleAndPurchase.TotalInclusiveFreight;
                // Example: a sale with TotalFreight 50 gives a freight tax basis of -50, while a
                // purchase with the same freight keeps 50.
                decimal freightTaxBasis = isTaxCollected ? -taxBasis : taxBasis;
                decimal totalInclFreightAmt = isTaxCollected ? -totalInclusiveFreight : totalInclusiveFreight;

                this.SetIsSaleTransaction(!saleAndPurchase.IsPurchase);
                this.SetFreightTaxInfo(true, true, saleAndPurchase.TaxCodeRecordId, freightTaxBasis);
                
                this.SetMultiCurrencyInfo(_isMulticurrency, _exchangeRate);

                var isIpl = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchase.Ivf, (int)VersionLegacyItemHelper.IvfMask.IPL);

                // The third flag tests the unnegated inclusive freight, so it reflects the sign of
                // the source amount and not of the negated value passed beside it.
                int? taxTransactionId = this.MigrateTaxTransaction(saleAndPurchase.Date, saleAndPurchase.TaxCodeRecordId, taxInformationRows, isTaxCollected, 
                    freightTaxBasis, totalInclFreightAmt, totalInclusiveFreight < 0, false, isIpl, saleAndPurchase.RecordID, true);

                // A null result leaves the line's tax transaction id unset, which makes the Create
                // methods skip their tax basis update.
                if (taxTransactionId.HasValue)
                {
                    eventLineRow.TaxTransactionId = taxTransactionId.Value;
                }
            }
        }

        protected bool CanMigrate(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            // Both a null row and a row without freight give false.
            return saleAndPurchaseRow is not null && saleAndPurchaseRow.HasFreight;
        }

        /// <summary>
        /// Returns the mapped account id for the key, or null when the map has no entry for it.
        /// </summary>
        private static int? GetDefaultAccountAccountId(int index)
        {
            if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(index))
            {
                return UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[index];
            }

            return null;
        }

        private int GetNextLineNumber(string type, int parentRecordId)
        {
            int lineNumber = 0;
            using (var lineNumberCommand = new SqlCeCommand(string.Format("SELECT MAX(LineNumber) FROM {0}Line WHERE {1} = {2}", type, "Parent" + type + "Id", parentRecordId), this.SqlDbConnection))
            {
                object lineNumberNextValue = lineNumberCommand.ExecuteScalar();
                // MAX over no rows gives DBNull, which is the case that leaves the line number at
                // 0.
                if (lineNumberNextValue != null && lineNumberNextValue != DBNull.Value)
                {
                    lineNumber = (int)lineNumberNextValue + 1;
                }
            }

            return lineNumber;
        }

        /// <inheritdoc cref="DisposableObject.Dispose(bool)" />
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, then the adapters, then the handles that own the
            // data tables.
            base.Dispose(disposing);
            if (disposing)
            {
                // These are the adapters last created by PersistEvent, or the ones from the
                // constructor if nothing has been persisted.
                this._businessEventLineTableAdaptor.Dispose();
                this._saleOrderLineTableAdaptor.Dispose();
                this._saleQuoteLineTableAdaptor.Dispose();
                this._purchaseOrderLineTableAdaptor.Dispose();
                this._purchaseQuoteLineTableAdaptor.Dispose();
                this._businessEventLineTableHandle.Dispose();
                this._saleOrderLineTableHandle.Dispose();
                this._saleQuoteLineTableHandle.Dispose();
                this._purchaseOrderLineTableHandle.Dispose();
                this._purchaseQuoteLineTableHandle.Dispose();
            }
        }
    }
}
