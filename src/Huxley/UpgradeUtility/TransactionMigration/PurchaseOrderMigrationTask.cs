/*
 * Migrates one source sale-and-purchase record into a purchase order header row, its line rows and
 * three property rows, as one concrete task of the generic base migration. InitialiseTask binds
 * the adapters to the connection and attaches fresh DataTables, so it must run before the other
 * members. GetRow and GetLineRow hand out rows from those tables. PersistEvent saves the header
 * first so that its RecordID can be stamped on the lines, then saves the lines, and
 * MigrateEventProperty writes properties under that id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchaseOrderDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using UpgradeStepsToV1 = VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// The type arguments fix the header and line row types that GetRow, GetLineRow and
    /// PersistEvent exchange with the base task.
    /// </summary>
    public class PurchaseOrderMigrationTask : BaseSaleAndPurchaseOrderQuoteMigrationTask<PurchaseOrderDataSet.PurchaseOrderRow, PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineRow>
    {
        /// <summary>
        /// Not readonly, because PersistEvent replaces it with a new adapter on every save; Dispose
        /// releases whichever instance is current.
        /// </summary>
        private PurchaseOrderTableAdapter _purchaseOrderTableAdaptor;
        private DataSets.PurchaseOrderLineAutoInsertDataSetTableAdapters.PurchaseOrderLineTableAdapter _purchaseOrderLineTableAdaptor;

        private readonly DataSets.PurchaseOrderPropertyDataSetTableAdapters.PurchaseOrderPropertyTableAdapter _purchaseOrderPropertyTableAdapter;
        /// <summary>
        /// Owns the DataTable that GetRow creates header rows from and that PersistEvent adds them
        /// to and later clears.
        /// </summary>
        private readonly DisposableHandle<PurchaseOrderDataSet.PurchaseOrderDataTable> _purchaseOrderTableHandle = new DisposableHandle<PurchaseOrderDataSet.PurchaseOrderDataTable>();
        private readonly DisposableHandle<PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable> _purchaseOrderLineTableHandle = new DisposableHandle<PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable>();

        /// <summary>
        /// Set in InitialiseTask from the header adapter's first table mapping, and passed to
        /// AutoIdentityInsertEnabler whenever a header is saved.
        /// </summary>
        private string _purchaseOrderTableName = string.Empty;

        public PurchaseOrderMigrationTask()
        {
            _purchaseOrderTableAdaptor = new PurchaseOrderTableAdapter();
            _purchaseOrderLineTableAdaptor = new DataSets.PurchaseOrderLineAutoInsertDataSetTableAdapters.PurchaseOrderLineTableAdapter();
            _purchaseOrderPropertyTableAdapter = new DataSets.PurchaseOrderPropertyDataSetTableAdapters.PurchaseOrderPropertyTableAdapter();
        }

        public override void InitialiseTask(SqlCeConnection dbConnection)
        {
            base.InitialiseTask(dbConnection);
            _purchaseOrderTableAdaptor.Connection = dbConnection;
            _purchaseOrderLineTableAdaptor.Connection = dbConnection;
            _purchaseOrderPropertyTableAdapter.Connection = dbConnection;
            // The tables are only attached here, so calling GetRow or GetLineRow before
            // InitialiseTask finds no target table.
            _purchaseOrderTableHandle.Attach(new PurchaseOrderDataSet.PurchaseOrderDataTable());
            _purchaseOrderLineTableHandle.Attach(new PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineDataTable());
            _purchaseOrderTableName = _purchaseOrderTableAdaptor.Adapter.TableMappings[0].DataSetTable;
        }

        public override bool CanMigrate(SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            // A row is taken only when the base check passes, RecordType is 23, and either Status
            // is 1 or Status is 5 with OrderStatus 6 or 7. For example, Status 5 with OrderStatus
            // 3 is refused, while Status 1 is accepted whatever its OrderStatus is.
            return base.CanMigrate(saleAndPurchaseRow) && ((saleAndPurchaseRow.Status == (short) 1 ||
                                                            (saleAndPurchaseRow.Status == (short) 5 &&
                                                             (saleAndPurchaseRow.OrderStatus == (short) 6 ||
                                                              saleAndPurchaseRow.OrderStatus == (short) 7))) &&
                                                           saleAndPurchaseRow.RecordType == (short) 23);
        }

        protected override PurchaseOrderDataSet.PurchaseOrderRow GetRow()
        {
            return _purchaseOrderTableHandle.Target.NewPurchaseOrderRow();
        }

        protected override PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineRow GetLineRow()
        {
            return _purchaseOrderLineTableHandle.Target.NewPurchaseOrderLineRow();
        }

        /// <summary>
        /// A null header returns null and writes nothing. Otherwise the method returns the header's
        /// RecordID, read after the save, and the lines are written only after the header because
        /// each line needs that id.
        /// </summary>
        protected override int? PersistEvent(PurchaseOrderDataSet.PurchaseOrderRow purchaseOrder,
            IEnumerable<PurchaseOrderLineAutoInsertDataSet.PurchaseOrderLineRow> purchaseOrderLines)
        {
            int? eventId = null;
            // Captured inside the identity scope so that the lines can inherit the header's
            // foreign currency after the scope ends.
            int? currencyId = null;
            if (purchaseOrder == null) return eventId;
            using (new AutoIdentityInsertEnabler(_purchaseOrderTableName, SqlDbConnection))
            {
                // Allocated amounts are reset to zero on every migrated order, in both home and
                // foreign currency.
                purchaseOrder.AllocatedAmount = (decimal) 0.0;
                purchaseOrder.AllocatedAmountForeign = (decimal) 0.0;
                // Status is remapped: 5 becomes 2, and any other value, such as 1, becomes 0.
                if (purchaseOrder.Status == (short) 5)
                {
                    purchaseOrder.Status = (short) 2;
                }
                else
                {
                    purchaseOrder.Status = (short) 0;
                }

                _purchaseOrderTableHandle.Target.Rows.Add(purchaseOrder);
                UpgradeStepsToV1.MigrateStepHelpers.UpdateIdentityForTable("PurchaseOrder", _purchaseOrderTableAdaptor.Connection);
                // A new adapter bound to SqlDbConnection performs the save and replaces the
                // field's previous instance.
                _purchaseOrderTableAdaptor = new PurchaseOrderTableAdapter { Connection = SqlDbConnection };
                _purchaseOrderTableAdaptor.Update(_purchaseOrderTableHandle.Target);
                // RecordID is read only after Update, so this save must finish before any line is
                // given its parent id.
                eventId = purchaseOrder.RecordID;
                if (!purchaseOrder.IsForeignCurrencyIdNull())
                {
                    currencyId = purchaseOrder.ForeignCurrencyId;
                }
            }

            // If the header has a foreign currency, every line gets both the parent id and that
            // currency; otherwise the lines get only the parent id and keep their own currency
            // value. For example, a header with ForeignCurrencyId 3 sets 3 on every line.
            if (currencyId != null)
            {
                purchaseOrderLines.ForEach(r =>
                    {
                        r.ParentPurchaseOrderId = eventId.Value;
                        r.ForeignCurrencyId = currencyId.Value;
                    });
            }
            else
            {
                purchaseOrderLines.ForEach(r =>
                    {
                        r.ParentPurchaseOrderId = eventId.Value;
                    });
            }
            purchaseOrderLines.ForEach(r => _purchaseOrderLineTableHandle.Target.Rows.Add(r));
            // The line save runs outside the identity scope, which was disposed after the header
            // save.
            UpgradeStepsToV1.MigrateStepHelpers.UpdateIdentityForTable("PurchaseOrderLine", _purchaseOrderLineTableAdaptor.Connection);
            
            _purchaseOrderLineTableAdaptor = new DataSets.PurchaseOrderLineAutoInsertDataSetTableAdapters.PurchaseOrderLineTableAdapter { Connection = SqlDbConnection };
            _purchaseOrderLineTableAdaptor.Update(_purchaseOrderLineTableHandle.Target);
            // Both tables are emptied so that the next call's Update handles only its own rows and
            // the tables do not grow from record to record.
            _purchaseOrderTableHandle.Target.Clear();
            _purchaseOrderLineTableHandle.Target.Clear();

            return eventId;
        }

        /// <summary>
        /// Writes three property rows keyed by eventId. Each value sits in the argument slot that
        /// matches its type code: int values fifth, the bool seventh, and the remaining slots null.
        /// </summary>
        protected override void MigrateEventProperty(int eventId, SaleAndPurchaseDataSet.SaleAndPurchaseRow saleAndPurchaseRow)
        {
            short sourceWindow = saleAndPurchaseRow.SourceWindow;

            _purchaseOrderPropertyTableAdapter.Insert(
                (int)Convert.ToInt16(UpgradeStepsToV1.TransactionMigration.BaseEventTaxTransactionMigrationTask.EventPropertyType.PROPERTY_INT),
                eventId,
                EventPropertyKeys.CreatedByScreen,
                null,
                sourceWindow,
                null,
                null,
                null,
                null);

            // Reads the flag at position 2 of the Ivf bit field through the shared conversion
            // helper.
            bool isTaxInclusiveOnScreen = DataConversionUtility.GetBooleanFromBitFields(saleAndPurchaseRow.Ivf, 2);

            _purchaseOrderPropertyTableAdapter.Insert(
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

            _purchaseOrderPropertyTableAdapter.Insert(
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
        /// Base disposal runs first. The adapters and table handles are released only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }
            _purchaseOrderTableAdaptor.Dispose();
            _purchaseOrderLineTableAdaptor.Dispose();
            _purchaseOrderPropertyTableAdapter.Dispose();
            _purchaseOrderTableHandle.Dispose();
            _purchaseOrderLineTableHandle.Dispose();
        }
    }
}
