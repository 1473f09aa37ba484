using System.Data.SqlServerCe;
using System.Linq;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeSteps;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    using System;
    using System.Collections.Generic;

    using DataSets;
    using static DataSets.SaleAndPurchaseDataSet;
    using VALNEVIK.Huxley.CL.Infrastructure;
    using static DataSets.SaleOrderDataSet;
    using static DataSets.SaleOrderLineAutoInsertDataSet;
    using VALNEVIK.Huxley.UpgradeUtility.UpgradeSteps;
    using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
    using VALNEVIK.Huxley.Utilities;

    /// <summary>
    /// Sale Order Migration Task
    /// </summary>
    public class SaleOrderMigrationTask : BaseSaleAndPurchaseOrderQuoteMigrationTask<SaleOrderRow, SaleOrderLineRow>
    {
        #region Constants and Fields

        /// <summary>
        /// The sale order table adaptor.
        /// </summary>
        private DataSets.SaleOrderDataSetTableAdapters.SaleOrderTableAdapter _saleOrderTableAdaptor;

        /// <summary>
        /// The sale order line table adaptor.
        /// </summary>
        private DataSets.SaleOrderLineAutoInsertDataSetTableAdapters.SaleOrderLineTableAdapter _saleOrderLineTableAdaptor;

        /// <summary>
        /// The sale order property table adapter.
        /// </summary>
        private readonly DataSets.SaleOrderPropertyDataSetTableAdapters.SaleOrderPropertyTableAdapter _saleOrderPropertyTableAdapter;

        /// <summary>
        /// Table Writer to store rows to persist to db later on.
        /// </summary>
        private readonly DisposableHandle<SaleOrderDataSet.SaleOrderDataTable> _saleOrderTableHandle = new DisposableHandle<SaleOrderDataSet.SaleOrderDataTable>();
        /// <summary>
        /// Holds the order lines until PerformOperations writes them with the line adapter. It is
        /// cleared after each document, so it only ever holds one document's lines.
        /// </summary>
        private readonly DisposableHandle<SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable> _saleOrderLineTableHandle = new DisposableHandle<SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable>();
        /// <summary>
        /// Filled in by InitialiseTask from the adapter's first table mapping. It stays empty until
        /// then, so PerformOperations must not run before InitialiseTask.
        /// </summary>
        private string _saleOrderTableName = string.Empty;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleOrderMigrationTask"/> class.
        /// </summary>
        public SaleOrderMigrationTask()
        {
            this._saleOrderTableAdaptor = new DataSets.SaleOrderDataSetTableAdapters.SaleOrderTableAdapter();
            this._saleOrderLineTableAdaptor = new DataSets.SaleOrderLineAutoInsertDataSetTableAdapters.SaleOrderLineTableAdapter();
            this._saleOrderPropertyTableAdapter = new DataSets.SaleOrderPropertyDataSetTableAdapters.SaleOrderPropertyTableAdapter();
        }
        #endregion

        #region Implemented Interfaces

        #region IMigrationTask

        /// <summary>
        /// Initialises the migration task.
        /// </summary>
        /// <param name="dbConnection">
        /// The database connection.
        /// </param>
        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);

            this._saleOrderTableAdaptor.Connection = dbConnection;
            this._saleOrderLineTableAdaptor.Connection = dbConnection;
            this._saleOrderPropertyTableAdapter.Connection = dbConnection;
            // The order tables start empty, so each Update writes only the rows added for the
            // current document. SaleQuoteMigrationTask fills its tables from GetData instead.
            this._saleOrderTableHandle.Attach(new SaleOrderDataSet.SaleOrderDataTable());
            this._saleOrderLineTableHandle.Attach(new SaleOrderLineAutoInsertDataSet.SaleOrderLineDataTable());

            // Take these strings from MappingWithIdentity. It's defined by User for Identity Insert.
            // And these strings are processed/checked inside AutoIdentityInsertEnabler class.
            _saleOrderTableName = _saleOrderTableAdaptor.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// Can migrate this sale and or purchase row      
        /// </summary>
        /// <param name="saleAndPurchaseRow">
        /// The row to be migrated
        /// </param>
        /// <returns>
        /// Boolean specifying whether the task can migrate this row
        /// </returns>
        public override bool CanMigrate(SaleAndPurchaseRow saleAndPurchaseRow)
        {
            // Only rows the base task accepts, with status ORDER and record type OrderEntry,
            // become sale orders. Quotes share the record type and are told apart by status alone.
            return base.CanMigrate(saleAndPurchaseRow)
                   && saleAndPurchaseRow.Status == (int)TransactionStatus.ORDER
                   && saleAndPurchaseRow.RecordType == (int)SaleOrPurchaseRecordType.OrderEntry;
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Gets the row
        /// </summary>
        /// <returns>
        /// New SaleOrderRow
        /// </returns>
        protected override SaleOrderRow GetRow()
        {
            // The row belongs to the handle's table but is not added to it here. PerformOperations
            // adds it just before Update.
            return this._saleOrderTableHandle.Target.NewSaleOrderRow();
        }

        /// <summary>
        /// Gets the line row
        /// </summary>
        /// <returns>
        /// New SaleOrderLineRow
        /// </returns>
        protected override SaleOrderLineRow GetLineRow()
        {
            return this._saleOrderLineTableHandle.Target.NewSaleOrderLineRow();
        }

        /// <summary>
        /// The persist a sale order event
        /// </summary>
        /// <param name="saleOrder">
        /// The sale order.
        /// </param>
        /// <param name="saleOrderLines">
        /// The sale order lines.
        /// </param>
        /// <returns>
        /// The event id
        /// </returns>
        protected override int? PersistEvent(SaleOrderRow saleOrder, IEnumerable<SaleOrderLineRow> saleOrderLines)
        {
            // A null order writes nothing and yields a null event id. The lines are then left
            // unwritten.
            return (saleOrder != null) ? PerformOperations(saleOrder, saleOrderLines) : null;
        }

        private int? PerformOperations(SaleOrderRow saleOrder, IEnumerable<SaleOrderLineRow> saleOrderLines) 
        {
            int? eventId = null;
            // The enabler spans only the order header write, so the header keeps its original
            // RecordID. The line insert that follows runs outside it.
            using (var iginoreIdentity = new AutoIdentityInsertEnabler(_saleOrderTableName, SqlDbConnection))
            {
                // Allocated amounts are zeroed and the status is forced to NONE before the insert.
                // Whatever the base task copied into these fields is overwritten.
                saleOrder.AllocatedAmount = saleOrder.AllocatedAmountForeign = 0.0m;
                saleOrder.Status = (byte)TransactionStatus.NONE; //1:1
                _saleOrderTableHandle.Target.Rows.Add(saleOrder);
                // Called right before Update, with the table's name given as a literal. Renaming
                // the table means changing this string as well.
                MigrateStepHelpers.UpdateIdentityForTable("SaleOrder", _saleOrderTableAdaptor.Connection);
                // Into 1.1 the autoincrement field does not exist as an autoincrement field, so an update will not write the data
                this._saleOrderTableAdaptor = new DataSets.SaleOrderDataSetTableAdapters.SaleOrderTableAdapter() { Connection = this.SqlDbConnection };
                this._saleOrderTableAdaptor.Update(_saleOrderTableHandle.Target);
                // Read after Update, so this is the RecordID the header row holds once written. It
                // becomes the parent id for every line.
                eventId = saleOrder.RecordID;
            }
            // If eventId is somehow null, GetValueOrDefault puts 0 into every line's parent id.
            // This has to run before the lines are added and saved.
            saleOrderLines.ForEach(r => r.ParentSaleOrderId = eventId.GetValueOrDefault());

            //persist line items
            saleOrderLines.ForEach(r => this._saleOrderLineTableHandle.Target.Rows.Add(r));
            // Line ids are not wrapped in an identity-insert scope like the header, so the line
            // table assigns its own keys.
            MigrateStepHelpers.UpdateIdentityForTable("SaleOrderLine", _saleOrderLineTableAdaptor.Connection);
            // A fresh adapter is created for each document, as with the header. The previous
            // instance is replaced without being disposed.
            this._saleOrderLineTableAdaptor = new DataSets.SaleOrderLineAutoInsertDataSetTableAdapters.SaleOrderLineTableAdapter()
                                                  { Connection = this.SqlDbConnection };
            this._saleOrderLineTableAdaptor.Update(_saleOrderLineTableHandle.Target);
            // Clearing both tables after the write keeps the next document's Update from sending
            // these rows again. If an Update throws, this never runs and the rows stay in the
            // tables.
            _saleOrderTableHandle.Target.Clear();
            _saleOrderLineTableHandle.Target.Clear();
            return eventId;
        }

        /// <summary>
        /// The migrate event properties.
        /// </summary>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="saleAndPurchaseRow">
        /// The sale and purchase row.
        /// </param>
        protected override void MigrateEventProperty(int eventId, SaleAndPurchaseRow saleAndPurchaseRow)
        {
            // This is the first of three properties per document. Each Insert passes a type code
            // and puts the value in the column that matches it: integer values in the fifth
            // argument, booleans in the seventh.
            short createdByScreen = saleAndPurchaseRow.SourceWindow;
            _saleOrderPropertyTableAdapter.Insert(
                Convert.ToInt16(BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.CreatedByScreen,
                null,
                createdByScreen,
                null,
                null,
                null,
                null);

            // Flag Ivf2 of the Ivf bit field is stored as the IsTaxInclusiveOnScreen property.
            bool isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchaseRow.Ivf, (int)SaleAndPurchaseRowFlags.Ivf2);
            _saleOrderPropertyTableAdapter.Insert(
                Convert.ToInt16(BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_BOOL),
                eventId,
                EventPropertyKeys.IsTaxInclusiveOnScreen,
                null,
                null,
                null,
                isTaxInclusive,
                null,
                null);

            // InvType is widened to int and stored as the Layout property.
            int lay = saleAndPurchaseRow.InvType;
            _saleOrderPropertyTableAdapter.Insert(
                Convert.ToInt16(BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.Layout,
                null,
                lay,
                null,
                null,
                null,
                null);
        }

        #endregion

        #region Dispose
        /// <summary>
        /// The dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose managed resources
            base.Dispose(disposing);
            // The adapters and handles are disposed only on an explicit Dispose, never from a
            // finalizer.
            if (!disposing)
                return;

            this._saleOrderTableAdaptor.Dispose();
            this._saleOrderLineTableAdaptor.Dispose();
            this._saleOrderPropertyTableAdapter.Dispose();
            _saleOrderTableHandle.Dispose();
            _saleOrderLineTableHandle.Dispose();
        }
        #endregion
    }
}
