using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeSteps;
using VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration;
using VALNEVIK.Huxley.Utilities;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleAndPurchaseDataSet;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteDataSet;
using static VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleQuoteLineAutoInsertDataSet;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Sale Quote Migration Task
    /// </summary>
    public class SaleQuoteMigrationTask : BaseSaleAndPurchaseOrderQuoteMigrationTask<SaleQuoteRow, SaleQuoteLineRow>
    {
        #region Constants and Fields

        /// <summary>
        /// The sale quote table adaptor.
        /// </summary>
        private DataSets.SaleQuoteDataSetTableAdapters.SaleQuoteTableAdapter _saleQuoteTableAdaptor;

        /// <summary>
        /// The sale quote line table adaptor.
        /// </summary>
        private DataSets.SaleQuoteLineAutoInsertDataSetTableAdapters.SaleQuoteLineTableAdapter _saleQuoteLineTableAdaptor;

        /// <summary>
        /// The sale quote property table adapter.
        /// </summary>
        private readonly DataSets.SaleQuotePropertyDataSetTableAdapters.SaleQuotePropertyTableAdapter _saleQuotePropertyTableAdapter;

        /// <summary>
        /// Table Writer to store rows to persist to db later on.
        /// </summary>
        private readonly DisposableHandle<SaleQuoteDataSet.SaleQuoteDataTable> _saleQuoteTableHandle = new DisposableHandle<SaleQuoteDataSet.SaleQuoteDataTable>();
        /// <summary>
        /// Holds the quote lines before they are written. It is loaded from the database when the
        /// task is initialised.
        /// </summary>
        private readonly DisposableHandle<SaleQuoteLineAutoInsertDataSet.SaleQuoteLineDataTable> _saleQuoteLineTableHandle = new DisposableHandle<SaleQuoteLineAutoInsertDataSet.SaleQuoteLineDataTable>();
        /// <summary>
        /// Set from the quote adapter's first table mapping in InitialiseTask, and used to scope
        /// identity insert.
        /// </summary>
        private string _saleQuoteTableName = string.Empty;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteMigrationTask"/> class.
        /// </summary>
        public SaleQuoteMigrationTask()
        {
            this._saleQuoteTableAdaptor = new DataSets.SaleQuoteDataSetTableAdapters.SaleQuoteTableAdapter();
            this._saleQuoteLineTableAdaptor = new DataSets.SaleQuoteLineAutoInsertDataSetTableAdapters.SaleQuoteLineTableAdapter();
            this._saleQuotePropertyTableAdapter = new DataSets.SaleQuotePropertyDataSetTableAdapters.SaleQuotePropertyTableAdapter();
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

            this._saleQuoteTableAdaptor.Connection = dbConnection;
            this._saleQuoteLineTableAdaptor.Connection = dbConnection;
            this._saleQuotePropertyTableAdapter.Connection = dbConnection;

            // Both handles are loaded with the rows already in the database, unlike the order
            // task, which starts with empty tables. Update writes only rows that were added or
            // changed, so the loaded rows are not inserted again.
            this._saleQuoteTableHandle.Attach(this._saleQuoteTableAdaptor.GetData());
            this._saleQuoteLineTableHandle.Attach(this._saleQuoteLineTableAdaptor.GetData());
            // Take these strings from MappingWithIdentity. It's defined by User for Identity Insert.
            // And these strings are processed/checked inside AutoIdentityInsertEnabler class.
            _saleQuoteTableName = _saleQuoteTableAdaptor.Adapter.TableMappings[0].DataSetTable;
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
            // Quotes need status QUOTE and record type OrderEntry. Only the status separates them
            // from orders.
            return base.CanMigrate(saleAndPurchaseRow)
                   && saleAndPurchaseRow.Status == (int)TransactionStatus.QUOTE
                   && saleAndPurchaseRow.RecordType == (int)SaleOrPurchaseRecordType.OrderEntry;
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Gets the row
        /// </summary>
        /// <returns>
        /// New SaleQuoteRow
        /// </returns>
        protected override SaleQuoteRow GetRow()
        {
            var row = this._saleQuoteTableHandle.Target.NewSaleQuoteRow();
            // PreviousStatus is preset to QUOTE on every new quote row. The self-assignment of
            // Status that follows leaves its value unchanged.
            row.PreviousStatus = (byte)TransactionStatus.QUOTE;
            row.Status = row.Status;//1:1
            return row;
        }

        /// <summary>
        /// Gets the line row
        /// </summary>
        /// <returns>
        /// New SaleQuoteLineRow
        /// </returns>
        protected override SaleQuoteLineRow GetLineRow()
        {
            return this._saleQuoteLineTableHandle.Target.NewSaleQuoteLineRow();
        }

        /// <summary>
        /// The persist a sale quote event
        /// </summary>
        /// <param name="saleQuote">
        /// The sale quote.
        /// </param>
        /// <param name="saleQuoteLines">
        /// The sale quote lines.
        /// </param>
        /// <returns>
        /// The event id
        /// </returns>
        protected override int? PersistEvent(SaleQuoteRow saleQuote, IEnumerable<SaleQuoteLineRow> saleQuoteLines)
        {
            // A null quote returns null and nothing is written, not even its lines.
            return (saleQuote != null) ? PerformOperations(saleQuote, saleQuoteLines) : null;
        }

        private int? PerformOperations(SaleQuoteRow saleQuote, IEnumerable<SaleQuoteLineRow> saleQuoteLines) 
        {
            int? eventId=null;
            // The original RecordID is kept only for the quote header. The quote's allocated
            // amounts and status are not reset here, unlike the order task.
            using (var iginoreIdentity = new AutoIdentityInsertEnabler(_saleQuoteTableName, SqlDbConnection))
            {
                this._saleQuoteTableHandle.Target.Rows.Add(saleQuote);
                // This runs right before the header Update, with the table named as a literal
                // string.
                MigrateStepHelpers.UpdateIdentityForTable("SaleQuote", _saleQuoteTableAdaptor.Connection);
                // Into 1.1 the autoincrement field does not exist as an autoincrement field, so an update will not write the data
                this._saleQuoteTableAdaptor = new DataSets.SaleQuoteDataSetTableAdapters.SaleQuoteTableAdapter() { Connection = this.SqlDbConnection };
                this._saleQuoteTableAdaptor.Update(_saleQuoteTableHandle.Target);
                // This value is read once the Update has completed. It is the parent id for the
                // lines and the key for the event properties.
                eventId = saleQuote.RecordID;
            }
            // A null eventId becomes 0 in every line's parent id. This must be set before the
            // lines are added.
            saleQuoteLines.ForEach(r => r.ParentSaleQuoteId = eventId.GetValueOrDefault());

            //persist line items
            saleQuoteLines.ForEach(r => this._saleQuoteLineTableHandle.Target.Rows.Add(r));
            // Line keys are assigned by the table because no identity-insert scope covers this
            // write.
            MigrateStepHelpers.UpdateIdentityForTable("SaleQuoteLine", _saleQuoteLineTableAdaptor.Connection);
            this._saleQuoteLineTableAdaptor = new DataSets.SaleQuoteLineAutoInsertDataSetTableAdapters.SaleQuoteLineTableAdapter()
                                                  { Connection = this.SqlDbConnection };
            this._saleQuoteLineTableAdaptor.Update(_saleQuoteLineTableHandle.Target);
            // The Clear calls drop both the rows loaded at start-up and the rows just written, so
            // later Updates see only new rows. They are skipped if an Update throws.
            _saleQuoteTableHandle.Target.Clear();
            _saleQuoteLineTableHandle.Target.Clear();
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
            // Three typed properties are written for each quote. The type code chooses the value
            // column: the fifth argument for integers, the seventh for booleans.
            short createdByScreen = saleAndPurchaseRow.SourceWindow;
            _saleQuotePropertyTableAdapter.Insert(
                Convert.ToInt16(BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.CreatedByScreen,
                null,
                createdByScreen,
                null,
                null,
                null,
                null);

            // Flag Ivf2 in Ivf decides whether the quote was shown with tax-inclusive prices.
            bool isTaxInclusive = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchaseRow.Ivf, (int)SaleAndPurchaseRowFlags.Ivf2);
            _saleQuotePropertyTableAdapter.Insert(
                Convert.ToInt16(BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_BOOL),
                eventId,
                EventPropertyKeys.IsTaxInclusiveOnScreen,
                null,
                null,
                null,
                isTaxInclusive,
                null,
                null);

            // InvType is stored as the integer Layout property.
            int lay = saleAndPurchaseRow.InvType;
            _saleQuotePropertyTableAdapter.Insert(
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
        /// Dispose the object
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose managed resources
            base.Dispose(disposing);
            // Owned resources are released only when disposing is true. The base class is disposed
            // first.
            if (!disposing)
                return;

            this._saleQuoteTableAdaptor.Dispose();
            this._saleQuoteLineTableAdaptor.Dispose();
            this._saleQuotePropertyTableAdapter.Dispose();
            _saleQuoteTableHandle.Dispose();
            _saleQuoteLineTableHandle.Dispose();
        }
        #endregion
    }
}
