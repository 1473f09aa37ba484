/*
 * Migrates one source sale-and-purchase record into a purchase quote header row, its lines and
 * three property rows, in the same sequence as the purchase order task. InitialiseTask binds the
 * adapters and attaches the DataTables that GetRow and GetLineRow draw rows from, so it must run
 * first. PersistEvent saves the header to get its RecordID, stamps that id on the lines and saves
 * them, and MigrateEventProperty records properties under the id. Unlike the order task,
 * PersistEvent leaves the header's status, allocated amounts and currency as it receives them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseQuoteDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using UpgradeStepsToV1 = VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// The type arguments fix the quote header and quote line row types exchanged with the base
    /// task.
    /// </summary>
    public class PurchaseQuoteMigrationTask : BaseSaleAndPurchaseOrderQuoteMigrationTask<PurchaseQuoteDataSet.PurchaseQuoteRow, PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineRow>
    {
        /// <summary>
        /// Reassigned in PersistEvent on every save, so it is not readonly; Dispose releases the
        /// current instance.
        /// </summary>
        private PurchaseQuoteTableAdapter _purchaseQuoteTableAdaptor;
        private DataSets.PurchaseQuoteLineAutoInsertDataSetTableAdapters.PurchaseQuoteLineTableAdapter _purchaseQuoteLineTableAdaptor;

        private readonly DataSets.PurchaseQuotePropertyDataSetTableAdapters.PurchaseQuotePropertyTableAdapter _purchaseQuotePropertyTableAdapter;
        /// <summary>
        /// Holds the DataTable that GetRow creates quote rows from and that PersistEvent adds them
        /// to and clears.
        /// </summary>
        private readonly DisposableHandle<PurchaseQuoteDataSet.PurchaseQuoteDataTable> _purchaseQuoteTableHandle = new DisposableHandle<PurchaseQuoteDataSet.PurchaseQuoteDataTable>();
        private readonly DisposableHandle<PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable> _purchaseQuoteLineTableHandle = new DisposableHandle<PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable>();

        /// <summary>
        /// Filled in InitialiseTask from the header adapter's first table mapping, and handed to
        /// AutoIdentityInsertEnabler during header saves.
        /// </summary>
        private string _purchaseQuoteTableName = string.Empty;

        public PurchaseQuoteMigrationTask()
        {
            _purchaseQuoteTableAdaptor = new PurchaseQuoteTableAdapter();
            _purchaseQuoteLineTableAdaptor = new DataSets.PurchaseQuoteLineAutoInsertDataSetTableAdapters.PurchaseQuoteLineTableAdapter();
            _purchaseQuotePropertyTableAdapter = new DataSets.PurchaseQuotePropertyDataSetTableAdapters.PurchaseQuotePropertyTableAdapter();
        }

        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);
            _purchaseQuoteTableAdaptor.Connection = dbConnection;
            _purchaseQuoteLineTableAdaptor.Connection = dbConnection;
            _purchaseQuotePropertyTableAdapter.Connection = dbConnection;
            // The tables exist only after this call, so GetRow and GetLineRow depend on
            // InitialiseTask having run.
            _purchaseQuoteTableHandle.Attach(new PurchaseQuoteDataSet.PurchaseQuoteDataTable());
            _purchaseQuoteLineTableHandle.Attach(new PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineDataTable());
            _purchaseQuoteTableName = _purchaseQuoteTableAdaptor.Adapter.TableMappings[0].DataSetTable;
        }

        public override bool CanMigrate(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            // Accepts only rows with Status 0 and RecordType 23 that also pass the base check.
            // Since the purchase order task requires Status 1 or 5, no source row satisfies both
            // tasks.
            return base.CanMigrate(saleAndPurchaseRow) && (saleAndPurchaseRow.Status == (short)0 &&
                                                           saleAndPurchaseRow.RecordType == (short)23);
        }

        protected override PurchaseQuoteDataSet.PurchaseQuoteRow GetRow()
        {
            return _purchaseQuoteTableHandle.Target.NewPurchaseQuoteRow();
        }

        protected override PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineRow GetLineRow()
        {
            return _purchaseQuoteLineTableHandle.Target.NewPurchaseQuoteLineRow();
        }

        /// <summary>
        /// A null header returns null and writes nothing. Otherwise the method returns the RecordID
        /// read after the header save, and the header goes first because every line needs that id
        /// as its parent.
        /// </summary>
        protected override int? PersistEvent(PurchaseQuoteDataSet.PurchaseQuoteRow purchaseQuote,
            IEnumerable<PurchaseQuoteLineAutoInsertDataSet.PurchaseQuoteLineRow> purchaseQuoteLines)
        {
            int? eventId = null;
            if (purchaseQuote == null) return eventId;
            using (new AutoIdentityInsertEnabler(_purchaseQuoteTableName, SqlDbConnection))
            {
                _purchaseQuoteTableHandle.Target.Rows.Add(purchaseQuote);
                UpgradeStepsToV1.MigrateStepHelpers.UpdateIdentityForTable("PurchaseQuote", _purchaseQuoteTableAdaptor.Connection);
                _purchaseQuoteTableAdaptor = new PurchaseQuoteTableAdapter { Connection = SqlDbConnection };
                // A fresh adapter bound to SqlDbConnection inserts the added header, and RecordID
                // is read only after this call.
                _purchaseQuoteTableAdaptor.Update(_purchaseQuoteTableHandle.Target);
                eventId = purchaseQuote.RecordID;
            }

            // Lines get only the parent id; unlike orders, no currency is copied from the header.
            purchaseQuoteLines.ForEach(r =>
                {
                    r.ParentPurchaseQuoteId = eventId.Value;
                });
            purchaseQuoteLines.ForEach(r => _purchaseQuoteLineTableHandle.Target.Rows.Add(r));
            // The line save runs after the identity scope has been disposed.
            UpgradeStepsToV1.MigrateStepHelpers.UpdateIdentityForTable("PurchaseQuoteLine", _purchaseQuoteLineTableAdaptor.Connection);
            _purchaseQuoteLineTableAdaptor = new DataSets.PurchaseQuoteLineAutoInsertDataSetTableAdapters.PurchaseQuoteLineTableAdapter { Connection = SqlDbConnection };
            _purchaseQuoteLineTableAdaptor.Update(_purchaseQuoteLineTableHandle.Target);
            // Emptying both tables keeps the next record's Update limited to its own rows and
            // stops the tables growing across records.
            _purchaseQuoteTableHandle.Target.Clear();
            _purchaseQuoteLineTableHandle.Target.Clear();

            return eventId;
        }

        /// <summary>
        /// Writes the same three properties as the order task, each in the argument slot for its
        /// type code: CreatedByScreen from SourceWindow, IsTaxInclusiveOnScreen from the flag at
        /// position 2 of Ivf, and Layout from InvType.
        /// </summary>
        protected override void MigrateEventProperty(int eventId, SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            short sourceWindow = saleAndPurchaseRow.SourceWindow;

            _purchaseQuotePropertyTableAdapter.Insert(
                (int)Convert.ToInt16(UpgradeStepsToV1.TransactionMigration.BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.CreatedByScreen,
                null,
                sourceWindow,
                null,
                null,
                null,
                null);

            bool isTaxInclusiveOnScreen = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchaseRow.Ivf, 2);

            _purchaseQuotePropertyTableAdapter.Insert(
                (int)Convert.ToInt16(UpgradeStepsToV1.TransactionMigration.BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_BOOL),
                eventId,
                EventPropertyKeys.IsTaxInclusiveOnScreen,
                null,
                null,
                null,
                isTaxInclusiveOnScreen,
                null,
                null);

            int layout = saleAndPurchaseRow.InvType;

            _purchaseQuotePropertyTableAdapter.Insert(
                (int)Convert.ToInt16(UpgradeStepsToV1.TransactionMigration.BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.Layout,
                null,
                layout,
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// The adapters and table handles are released only when disposing is true, after the base
        /// class has disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }
            _purchaseQuoteTableAdaptor.Dispose();
            _purchaseQuoteLineTableAdaptor.Dispose();
            _purchaseQuotePropertyTableAdapter.Dispose();
            _purchaseQuoteTableHandle.Dispose();
            _purchaseQuoteLineTableHandle.Dispose();
        }
    }
}
