/*
 * Migrates legacy inventory activity into inventory transactions and inventory pools in the
 * destination SQL Server Compact database, as one upgrade step. InitialiseStep must run first: it
 * points every table adapter and helper list at the destination connection, reads the default
 * location and the cash category map, and returns the number of inventory events plus two as the
 * step total. ProcessStep first seeds zero-price known-cost pools from per-item/location movement
 * totals. It then walks the inventory events in list order: sales and receipts turn their business
 * event lines directly into pool transactions, while builds and adjustments are first rebuilt as
 * business events, event lines and journals from their cash transaction sets. Finally, if legacy
 * stock figures exist, it closes every pool and opens fresh ones from those figures. Outgoing
 * quantities consume open pools of the matching type, and any shortfall goes into a
 * negative-inventory pool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.BusinessEventLineAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EventPropertyDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryPoolDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryTransactionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.JournalLineDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.JournalTransactionDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Progress is reported through the inherited EventDetails.CurrentStepItemNumber and
    /// UpgraderStatusChanged after each of the three stages of ProcessStep.
    /// </summary>
    internal class InventoryTransactionMigrationStep : UpgradeStep
    {
        /// <summary>
        /// The adapters are created in the constructor without a connection; Initialise assigns
        /// DestDbCeConnection to each one, so no insert or update can run before it.
        /// </summary>
        private readonly JournalTransactionTableAdapter _journalTransactionTableAdapter;
        private readonly JournalLineTableAdapter _journalLineTableAdapter;
        private readonly InventoryTransactionTableAdapter _inventoryTransactionTableAdapter;
        private readonly InventoryPoolTableAdapter _inventoryPoolTableAdapter;
        /// <summary>
        /// Not readonly, because InsertBusinessEvent replaces this adapter with a new instance on
        /// every insert; the same holds for the line adapter below and InsertBusinessEventLine.
        /// </summary>
        private BusinessEventTableAdapter _businessEventTableAdapter;
        private BusinessEventLineTableAdapter _businessEventLineTableAdapter;
        private readonly EventPropertyTableAdapter _eventPropertyTableAdapter;

        /// <summary>
        /// Maps the RecordID of a cash set's first transaction row to a category id, which may be
        /// null; CreateBusinessEvent looks up the category here and uses null when the key is
        /// absent.
        /// </summary>
        private Dictionary<int, int?> _cashCategoryMap;
        /// <summary>
        /// Count cached at Initialise so CreateBusinessEvent can skip the dictionary lookup when
        /// the map is empty.
        /// </summary>
        private int _cashCategoryMapCount;
        private readonly MemoData _memodata;
        private ItemInfoList _itemInfoList;
        private InventoryEventList _inventoryEventList;
        /// <summary>
        /// RecordID of the first row returned from Location; it stands in for the location whenever
        /// a cash transaction line has a null LocationRecordId.
        /// </summary>
        private int _defLocationId;
        private readonly ISuperFile _superfile;

        /// <summary>
        /// Set to DestDbCeConnection in Initialise and used by every raw query and command in this
        /// class; it is null until then.
        /// </summary>
        private SqlCeConnection _dbConnection;

        /// <summary>
        /// Step total returned to the caller; it must match the number of CurrentStepItemNumber
        /// increments made in ProcessStep.
        /// </summary>
        private int _numberOfSteps;
        /// <summary>
        /// Counts business event lines handed to the pool/transaction creators across all events;
        /// each Create...InvTransLine method increments it once per line.
        /// </summary>
        private int _lineCount;
        /// <summary>
        /// Legacy on-hand stock per item and location, filled by StockMapping or ItemsMapping and
        /// then reused by CreateAutoSystemAdjustmentForEndMigirate.
        /// </summary>
        private ItemLocStatList _stockMap;
        /// <summary>
        /// Number of legacy rows loaded into _stockMap. CreateStockMap rebuilds only while this is
        /// negative, and the int default of 0 counts as already built, so callers set it to -1
        /// before calling.
        /// </summary>
        private int _stockMapCount;

        /// <summary>
        /// Only builds objects; nothing touches the database until Initialise, which InitialiseStep
        /// calls, gives the adapters and helpers their connection.
        /// </summary>
        public InventoryTransactionMigrationStep(IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superfile)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Inventory Event Post Migration";

            _superfile = superfile;

            _journalTransactionTableAdapter = new JournalTransactionTableAdapter();
            _journalLineTableAdapter = new JournalLineTableAdapter();
            _inventoryTransactionTableAdapter = new InventoryTransactionTableAdapter();
            _inventoryPoolTableAdapter = new InventoryPoolTableAdapter();

            _businessEventTableAdapter = new BusinessEventTableAdapter();
            _businessEventLineTableAdapter = new BusinessEventLineTableAdapter();

            _eventPropertyTableAdapter = new EventPropertyTableAdapter();

            _memodata = new MemoData();

            // Set line count value before importing.
            _lineCount = 0;
        }

        /// <summary>
        /// Must run before any query: it sets _dbConnection first, because GetDefaultLocationId and
        /// later QueryData calls read that field rather than DestDbCeConnection.
        /// </summary>
        private void Initialise()
        {
            _dbConnection = DestDbCeConnection;

            // Set connection for the table adapters.
            _journalTransactionTableAdapter.Connection = DestDbCeConnection;
            _journalLineTableAdapter.Connection = DestDbCeConnection;
            _inventoryTransactionTableAdapter.Connection = DestDbCeConnection;
            _inventoryPoolTableAdapter.Connection = DestDbCeConnection;

            _businessEventTableAdapter.Connection = DestDbCeConnection;
            _businessEventLineTableAdapter.Connection = DestDbCeConnection;

            _eventPropertyTableAdapter.Connection = DestDbCeConnection;

            // ItemInfoList supplies the asset and cost-of-sales account ids per item, and
            // InventoryEventList supplies the ordered events that both the step count and
            // ProcessStep iterate.
            _itemInfoList = new ItemInfoList(DestDbCeConnection);
            _inventoryEventList = new InventoryEventList(DestDbCeConnection);
            _memodata.InitialiseConnection(DestDbCeConnection);

            // Needs _dbConnection already set at the top of this method; it throws if the Location
            // table has no rows.
            _defLocationId = GetDefaultLocationId();

            // cash category
            _cashCategoryMap = UpgradeVersionLegacyToV1Helper.GetCashCategoryMap();
            _cashCategoryMapCount = _cashCategoryMap.Count;
        }

        public override int InitialiseStep()
        {
            // Initialise is called from here, so the host must call InitialiseStep before the step
            // is processed.
            Initialise();

            // Number of inventory events plus the pre- and post-migration steps.
            _numberOfSteps = _inventoryEventList.GetInventoryEventList().Count() + 2;
            // Example: 10 inventory events give 12, matching the one increment before the loop,
            // ten inside it and one after it in ProcessStep.
            return _numberOfSteps;
        }

        /// <summary>
        /// The three stages run in a fixed order: the pre-migration pools must exist before event
        /// lines are matched against open pools, and the end-of-migration pass closes and replaces
        /// all pools, so it must come last.
        /// </summary>
        protected override void ProcessStep()
        {
            int currentStep = 0;

            // pre-migrate
            CreateAutoSystemAdjustmentForPreMigirate();
            // update the number.
            this.EventDetails.CurrentStepItemNumber = ++currentStep;
            UpgraderStatusChanged();

            // Events are processed in the order GetInventoryEventList returns them, which decides
            // which open pools each outgoing line consumes; event types not listed in the switch
            // still advance the progress counter.
            foreach (var inventoryEvent in _inventoryEventList.GetInventoryEventList())
            {
                switch(inventoryEvent.InventoryEventType)
                {
                    case HuxleyEventLineType.InvoiceItem:
                        // Now Create inventory trans
                        CreateSaleInvTransLine(inventoryEvent.Identity);
                        break;
                    case HuxleyEventLineType.ReceiveItem:
                        // Now Create inventory trans
                        CreatePurchaseInvTransLine(inventoryEvent.Identity);
                        break;
                    // Build and adjust events both go through CreateBusinessEvent, which chooses
                    // build or adjustment from the cash set's EntryWindow value, not from this
                    // event type.
                    case HuxleyEventLineType.BuildItem:
                        // Now Create inventory trans
                        CreateBusinessEvent(inventoryEvent.Identity);
                        break;
                    case HuxleyEventLineType.AdjustInventory:
                        // Now Create inventory trans
                        CreateBusinessEvent(inventoryEvent.Identity);
                        break;
                }

                // update the number.
                this.EventDetails.CurrentStepItemNumber = ++currentStep;
                UpgraderStatusChanged();
            }

            // post-migrate
            CreateAutoSystemAdjustmentForEndMigirate();
            // update the number.
            this.EventDetails.CurrentStepItemNumber = ++currentStep;
            UpgraderStatusChanged();
        }

        /// <summary>
        /// Loads legacy stock only once per reset; see _stockMapCount for the -1 convention that
        /// forces a reload.
        /// </summary>
        protected void CreateStockMap()
        {
            if (_stockMapCount >= 0)
                return;

            _stockMap = new ItemLocStatList();

            // The ItemLocStat file is tried first; the per-item file is read only when that file
            // yields no usable rows.
            _stockMapCount = StockMapping();
            if (_stockMapCount == 0)
            {
                _stockMapCount = ItemsMapping();
            }
        }

        /// <summary>
        /// Reads the legacy ItemLocStat file and passes each row's item, location and onHand to
        /// _stockMap.Adjust. Rows with a null item or location pointer are skipped and are not
        /// counted in the returned total.
        /// </summary>
        protected int StockMapping()
        {
            int record_count = 0;

            using (PrmTableDataAccessor ssdoItemLocStat = new PrmTableDataAccessor(eFileID.FILE_ITEMLOCSTAT, _superfile))
            {
                foreach (PrmDataRow ds in ssdoItemLocStat.DataRows)
                {
                    int? itemid = (int?)ds["itemPtr"];
                    int? locid = (int?)ds["locationPtr"];
                    // onHand is unboxed as decimal first, because a boxed decimal cannot be cast
                    // straight to double.
                    double onHand = (double)(decimal)ds["onHand"];

                    if (itemid.HasValue 
                        && locid.HasValue)
                    {
                        _stockMap.Adjust(itemid.Value, locid.Value, onHand);

                        record_count++;
                    }
                }
            }

            return record_count;
        }

        /// <summary>
        /// Fallback source with no location data: every item's onHand is recorded under location id
        /// 1, and rows with a null recordID are skipped and not counted.
        /// </summary>
        protected int ItemsMapping()
        {
            int record_count = 0;

            using (PrmTableDataAccessor ssoItmDataFile = new PrmTableDataAccessor(eFileID.FI_ITM_DATA_FILE, _superfile))
            {
                foreach (PrmDataRow ds in ssoItmDataFile.DataRows)
                {
                    int? itemid = (int?)ds["recordID"];
                    double onHand = (double)(decimal)ds["onHand"];

                    if (itemid.HasValue)
                    {
                        _stockMap.Adjust(itemid.Value, 1, onHand);

                        record_count++;
                    }
                }
            }

            return record_count;
        }

        /// <summary>
        /// The base class is disposed first; the two business event adapters are null-checked
        /// before disposal, while the other adapters and the memo helper are disposed
        /// unconditionally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _inventoryTransactionTableAdapter.Dispose();
                _inventoryPoolTableAdapter.Dispose();

                if(_businessEventTableAdapter != null)
                    _businessEventTableAdapter.Dispose();
                if (_businessEventLineTableAdapter != null)
                    _businessEventLineTableAdapter.Dispose();

                _eventPropertyTableAdapter.Dispose();

                _memodata.Dispose();
            }
        }

        /// <summary>
        /// Runs a parameterised SELECT on _dbConnection and appends the rows to the given table.
        /// DataAdapter.Fill opens the connection if it is closed and restores its state afterwards,
        /// so callers need not open it.
        /// </summary>
        private void QueryData(DataTable ds, string query, params SqlCeParameter[] parameters)
        {
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand
                {
                    CommandText = query,
                    Connection = _dbConnection
                })
                {
                    cm.Parameters.AddRange(parameters);
                    da.SelectCommand = cm;
                    da.Fill(ds);
                }
            }
        }

        /// <summary>
        /// Returns the RecordID of whichever Location row the database returns first; the query has
        /// no ORDER BY.
        /// </summary>
        private int GetDefaultLocationId()
        {
            var ds = new System.Data.DataSet();
            var strSql = $"SELECT TOP (1) RecordID FROM Location";
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand
                {
                    CommandText = strSql,
                    Connection = _dbConnection
                })
                {
                    da.SelectCommand = cm;
                    da.Fill(ds);
                }
            }

            // Indexing Rows[0] throws when Location is empty, and the cast requires RecordID to
            // come back as an int.
            return (int)ds.Tables[0].Rows[0][0];            
        }

        /// <summary>
        /// Totals each inventory event's quantity movements per item and location, without writing
        /// anything, so the pre-migration pass can size its seed pools.
        /// </summary>
        private ItemLocStatList GetItemLocationStatistic()
        {
            var statMap = new ItemLocStatList();

            foreach (var inventoryEvent in _inventoryEventList.GetInventoryEventList())
            {
                switch (inventoryEvent.InventoryEventType)
                {
                    case HuxleyEventLineType.InvoiceItem:
                        // Sales lines from SaleAndPurchaseLine joined to InventoriedItem reduce
                        // stock, so their quantity is negated before Adjust.
                        string somsindquery = "SELECT SPL.* FROM SaleAndPurchaseLine SPL INNER JOIN InventoriedItem II ON SPL.ItemRecordId = II.ItemId WHERE (SPL.LineType = 0) AND (SPL.SaleAndPurchaseRecordId = @eventId) ORDER BY SPL.LineNumber ASC";
                        var somsindlines = new SalesAndPurchasesLineDataSet.SaleAndPurchaseLineDataTable();
                        QueryData(somsindlines, somsindquery, new SqlCeParameter("@eventId", inventoryEvent.Identity));
                        foreach (var line in somsindlines)
                        {
                            statMap.Adjust(line.ItemRecordId, line.LocationRecordId, (double)-line.Quantity);
                        }
                        break;
                    case HuxleyEventLineType.ReceiveItem:
                        // Receipts use the same query text as sales but add the quantity instead
                        // of subtracting it.
                        string cashreceiptsPostSqlString = "SELECT SPL.* FROM SaleAndPurchaseLine SPL INNER JOIN InventoriedItem II ON SPL.ItemRecordId = II.ItemId WHERE (SPL.LineType = 0) AND (SPL.SaleAndPurchaseRecordId = @eventId) ORDER BY SPL.LineNumber ASC";
                        var cashreceiptsLines = new SalesAndPurchasesLineDataSet.SaleAndPurchaseLineDataTable();
                        QueryData(cashreceiptsLines, cashreceiptsPostSqlString, new SqlCeParameter("@eventId", inventoryEvent.Identity));
                        foreach (var line in cashreceiptsLines)
                        {
                            statMap.Adjust(line.ItemRecordId, line.LocationRecordId, (double)line.Quantity);
                        }
                        break;
                    case HuxleyEventLineType.BuildItem:
                    case HuxleyEventLineType.AdjustInventory:
                        // Builds and adjustments read the cash transaction set, whose Units
                        // already carry their sign; rows with a null location are charged to the
                        // default location.
                        string postSqlString = "SELECT * FROM CashTransaction CS INNER JOIN InventoriedItem II ON CS.ItemRecordId = II.ItemId WHERE CS.SetId = @setId ORDER BY CS.LineNumber ASC";
                        var cashLines = new CashTransactionDataSet.CashTransactionDataTable();
                        QueryData(cashLines, postSqlString, new SqlCeParameter("@setId", inventoryEvent.Identity));
                        foreach (var line in cashLines)
                        {
                            statMap.Adjust(line.ItemRecordId, line.IsLocationRecordIdNull() ? this._defLocationId : line.LocationRecordId, line.Units);
                        }
                        break;
                }
            }

            return statMap;
        }

        /// <summary>
        /// For each item/location whose GetMinQuantity is negative, creates a known-cost pool
        /// holding that amount negated at a unit price of zero. Example: a minimum of -3 creates a
        /// pool of 3 at 0.00.
        /// </summary>
        public void CreateAutoSystemAdjustmentForPreMigirate()
        {
            var statMap = GetItemLocationStatistic();

            foreach (var stat in statMap.Get())
            {
                double offset = stat.GetMinQuantity();
                if (offset < 0)
                {
                    CreateKnownCostPool(stat.ItemId, -offset, 0.00M, stat.LocationId);
                }
            }

            // The statistics list is local to this call and is not needed after the seed pools are
            // created.
            statMap.Clean();
        }

        public void CreateAutoSystemAdjustmentForEndMigirate()
        {
            // Setting -1 forces CreateStockMap to reload the legacy stock even if it ran before.
            _stockMapCount = -1;
            CreateStockMap();

            // statMap and _stockMap are the same object, so the Adjust calls below and the final
            // Clean act on the shared field.
            ItemLocStatList statMap = _stockMap;

            if (statMap.Count() > 0)
            {
                DataTable offsetItemLocTable = new DataTable();
                // Groups the open Type 1 pools by item and location; only the item and location
                // keys are read below, not the summed quantities.
                string offsetItemLocSql =
                        $"SELECT ItemId, LocationId, SUM(Quantity) FROM InventoryPool WHERE (Type=1) AND (IsClosed=0) GROUP BY ItemId, LocationId ORDER BY ItemId ASC, LocationId ASC";
                HuxleySQLAccess.GetData2(offsetItemLocTable, _dbConnection, offsetItemLocSql);

                foreach (DataRow row in offsetItemLocTable.Select())
                {
                    // Pairs that have open pools but no legacy stock are added with zero.
                    // UpdateSystemInventoryPool creates nothing for zero, so these pairs end with
                    // all pools closed and none reopened.
                    if (!statMap.ContainKey((int)row[0], (int)row[1]))
                    {
                        statMap.Adjust((int)row[0], (int)row[1], 0.00);
                    }
                }

                // set the offset others to zero
                ClosePoolRow();

                foreach (var offsetItemLoc in statMap.Get())
                {
                    UpdateSystemInventoryPool(offsetItemLoc);
                }
            }

            statMap.Clean();
        }

        /// <summary>
        /// Updates every InventoryPool row, of any type, setting its quantity to zero and marking
        /// it closed.
        /// </summary>
        private void ClosePoolRow()
        {
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand())
                {
                    da.UpdateCommand = cm;
                    da.UpdateCommand.CommandText = $"UPDATE InventoryPool SET Quantity=0, IsClosed=1";
                    da.UpdateCommand.Connection = _dbConnection;
                    da.UpdateCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Opens one replacement pool per item/location from the legacy quantity, priced at the
        /// item's average cost. A positive quantity creates a known-cost pool; a negative one
        /// raises the item's value on hand and creates a negative-inventory pool; zero does
        /// nothing.
        /// </summary>
        private void UpdateSystemInventoryPool(ItemLocStat offsetItemLoc)
        {
            double offset = offsetItemLoc.GetQuantity();
            int itemId = offsetItemLoc.ItemId;
            int locationId = offsetItemLoc.LocationId;
            decimal unitPrice = 0.0000M;

            // Items missing from the average-cost map get a unit price of zero.
            if (UpgradeVersionLegacyToV1Helper.ItemAverageCostMap.ContainsKey(itemId))
                unitPrice = UpgradeVersionLegacyToV1Helper.ItemAverageCostMap[itemId];

            if (offset > 0)
            {
                CreateInventoryPool(itemId, offset, unitPrice, HuxleyInventoryPoolType.KnownCost, locationId);
            }
            else if (offset < 0)
            {
                decimal currentCost = GetInventoriedItemCurrentValueOnHand(itemId);
                // Example: offset -5, unit price 2.00 and current value 100.00 give 100 - (-5 × 2)
                // = 110.00.
                decimal targetCost = currentCost - (decimal)offset * unitPrice;
                UpdateInventoriedItemRow(itemId, targetCost);
                // The quantity is passed through still negative, as in CreateNegInvTransaction.
                CreateInventoryPool(itemId, offset, unitPrice, HuxleyInventoryPoolType.NegInventory, locationId);
            }
        }

        /// <summary>
        /// Returns 0 when the item has no InventoriedItem row or the column is NULL.
        /// </summary>
        private decimal GetInventoriedItemCurrentValueOnHand(int itemId)
        {
            using (var cmd = new SqlCeCommand())
            {
                cmd.CommandText = "SELECT CurrentValueOnHandForPurchases FROM InventoriedItem WHERE ItemId=@itemId";
                cmd.Parameters.AddWithValue("@itemId", itemId);
                cmd.Connection = DestDbCeConnection;
                var obj = cmd.ExecuteScalar();
                return obj != null && DBNull.Value != obj ? Convert.ToDecimal(obj) : 0M;
            }
        }

        /// <summary>
        /// The column name is inserted from the InventoriedItemData constant, while the value and
        /// id go in as parameters.
        /// </summary>
        private void UpdateInventoriedItemRow(int recordId, decimal currentValueOnHand)
        {
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand())
                {
                    da.UpdateCommand = cm;
                    da.UpdateCommand.CommandText =
                        $"UPDATE InventoriedItem SET {InventoriedItemData.CurrentValueOnHandForPurchases}=@value WHERE ItemId=@recordId";
                    da.UpdateCommand.Parameters.AddWithValue("@value", currentValueOnHand);
                    da.UpdateCommand.Parameters.AddWithValue("@recordId", recordId);
                    da.UpdateCommand.Connection = DestDbCeConnection;
                    da.UpdateCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Turns the purchase lines of one business event (types 13 and 27 joined to
        /// InventoriedItem) into pools and transactions. It returns without writing anything if the
        /// event row does not exist.
        /// </summary>
        private void CreatePurchaseInvTransLine(int businessEventId)
        {
            // Get business event event
            var eventQuery = "SELECT * FROM BusinessEvent WHERE RecordID = @eventId";
            var eventDataTable = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();
            QueryData(eventDataTable, eventQuery, new SqlCeParameter("@eventId", businessEventId));
            var eventRow = eventDataTable.FirstOrDefault();
            if (eventRow == null)
                return;

            // Get Business Event Line with type of 13 or 27 - purchased inventory items, data order by item id
            var eventLineQuery = "SELECT BEL.* FROM BusinessEventLine BEL INNER JOIN InventoriedItem II ON BEL.ItemId = II.ItemId WHERE (BEL.Type=13 OR BEL.Type=27) AND (BEL.ParentBusinessEventID = @eventId) ORDER BY BEL.ItemId ASC, BEL.LocationId ASC, BEL.UnitCount ASC";
            var eventLineDataTable = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            QueryData(eventLineDataTable, eventLineQuery, new SqlCeParameter("@eventId", businessEventId));

            // get unit amount for inventory items
            string totalAmountQuery = "SELECT SAPL.LineNumber, SAPL.Quantity, SAPL.TotalAmount FROM SaleAndPurchaseLine SAPL INNER JOIN InventoriedItem II ON SAPL.ItemRecordId = II.ItemId WHERE ((SAPL.SaleAndPurchaseRecordId = @eventId) AND (SAPL.RecordType = 25) AND (SAPL.LineType = 0))";
            // Per-line unit cost comes from SaleAndPurchaseLine record type 25, keyed by
            // LineNumber, which must match the BusinessEventLine LineNumber used for the lookups
            // below.
            var totalAmountDataSet = new System.Data.DataSet();
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand
                {
                    CommandText = totalAmountQuery,
                    Connection = _dbConnection
                })
                {
                    cm.Parameters.AddWithValue("@eventId", businessEventId);
                    da.SelectCommand = cm;
                    da.Fill(totalAmountDataSet);
                }
            }

            // Adding the same LineNumber twice throws, because Dictionary.Add rejects duplicate
            // keys.
            var totalAmountCache = new Dictionary<int, decimal>();
            foreach (var row in totalAmountDataSet.Tables[0].Select())
            {
                if ((decimal) row[1] != 0M)
                {
                    // Unit cost is TotalAmount / Quantity rounded to 6 places away from zero, e.g.
                    // 10.00 / 3 = 3.333333; a zero quantity keeps the rounded total as the unit
                    // cost.
                    totalAmountCache.Add((int)row[0], Math.Round((decimal)row[2] / (decimal)row[1], 6, MidpointRounding.AwayFromZero)); 
                }
                else
                {
                    totalAmountCache.Add((int)row[0], Math.Round((decimal)row[2], 6, MidpointRounding.AwayFromZero));
                }
            }

            // For each Business Event Line
            foreach (var eventLine in eventLineDataTable)
            {
                _lineCount++;


                double qty = Convert.ToDouble(eventLine.UnitCount);

                // A purchase ratio converts legacy units to stock units: quantity is multiplied
                // and unit cost divided by it. Example: 2 units at 60.00 with ratio 12 become 24
                // units at 5.00.
                if (UpgradeVersionLegacyToV1Helper.PurchasedItemRatio.ContainsKey(eventLine.ItemId))
                {
                    double ratio = UpgradeVersionLegacyToV1Helper.PurchasedItemRatio[eventLine.ItemId];
                    qty = qty * ratio;
                    totalAmountCache[eventLine.LineNumber] = totalAmountCache[eventLine.LineNumber] / Convert.ToDecimal(ratio);
                }

                // Insert 
                var memo = eventRow.IsMemoNull() ? string.Empty : eventRow.Memo;

                // Type 27 lines use received-items pools: a non-negative count opens one, and a
                // negative count consumes open Type 2 pools with the count made positive.
                if (27 == eventLine.Type)
                {// adjustments
                    if (eventLine.UnitCount >= 0)
                    {
                        CreateReceiveItemInvTransaction(HuxleyInventoryTransactionType.ReceiveItem, HuxleyInventoryEntryType.Managed,
                            eventRow.DateOccurred, memo, eventRow.RecordID,
                            eventLine.ItemId,
                            eventLine.LocationId,
                            qty,
                            totalAmountCache[eventLine.LineNumber],
                            _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                            _itemInfoList.GetItemCogsAcctId(eventLine.ItemId)
                        );
                    }
                    else
                    {
                        CreateDecreaseReceiveItemPoolTransaction(HuxleyInventoryTransactionType.ReceiveItem, HuxleyInventoryEntryType.Managed,
                            eventRow.DateOccurred, memo, eventRow.RecordID,
                            eventLine.ItemId,
                            eventLine.LocationId,
                            -1 * qty,
                            totalAmountCache[eventLine.LineNumber],
                            _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                            _itemInfoList.GetItemCogsAcctId(eventLine.ItemId)
                            );
                    }
                }
                else
                {// purchases
                    // For other purchase lines, zero and positive counts both open a known-cost
                    // pool; the zero case opens a zero-quantity pool that carries only the cost.
                    if (eventLine.UnitCount == 0)
                    {// cost change
                        CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.ReceiveItem, HuxleyInventoryEntryType.Managed,
                            eventRow.DateOccurred, memo, eventRow.RecordID,
                            eventLine.ItemId,
                            eventLine.LocationId,
                            qty,
                            totalAmountCache[eventLine.LineNumber],
                            _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                            _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));
                    }
                    else if (eventLine.UnitCount > 0)
                    {
                        CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.ReceiveItem, HuxleyInventoryEntryType.Managed,
                            eventRow.DateOccurred, memo, eventRow.RecordID,
                            eventLine.ItemId,
                            eventLine.LocationId,
                            qty,
                            totalAmountCache[eventLine.LineNumber],
                            _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                            _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));
                    }
                    else
                    {// UnitCount < 0
                        // A negative count consumes open known-cost pools, with the quantity
                        // negated to make it positive.
                        CreateDecreaseKnownCostPoolTransaction(HuxleyInventoryTransactionType.ReceiveItem, HuxleyInventoryEntryType.Managed,
                            eventRow.DateOccurred, memo, eventRow.RecordID,
                            eventLine.ItemId,
                            eventLine.LocationId,
                            -1 * qty,
                            totalAmountCache[eventLine.LineNumber],
                            _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                            _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));
                    }
                }
            }
        }

        /// <summary>
        /// Turns the sale lines (type 19, non-zero unit count) of one business event into
        /// transactions against known-cost pools, using COGS-based unit costs; it returns early if
        /// the event row is missing.
        /// </summary>
        private void CreateSaleInvTransLine(int businessEventId)
        {
            // Get business event event
            var eventQuery = "SELECT * FROM BusinessEvent WHERE RecordID = @eventId";
            var eventDataTable = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();
            QueryData(eventDataTable, eventQuery, new SqlCeParameter("@eventId", businessEventId));
            var eventRow = eventDataTable.FirstOrDefault();
            if (eventRow == null)
                return;

            // Get Business Event Line with type of 19 - sale inventory items, data order by item id
            var eventLineQuery = "SELECT BEL.* FROM BusinessEventLine BEL INNER JOIN InventoriedItem II ON BEL.ItemId = II.ItemId WHERE (BEL.Type=19) AND (NOT (BEL.UnitCount=0.0)) AND (BEL.ParentBusinessEventID = @eventId) ORDER BY BEL.ItemId ASC, BEL.LocationId ASC, BEL.UnitCount ASC";
            var eventLineDataTable = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            QueryData(eventLineDataTable, eventLineQuery, new SqlCeParameter("@eventId", businessEventId));

            // get unit amount for inventory items
            string totalAmountQuery = "SELECT SAPL.LineNumber, SAPL.Quantity, SAPL.CogsAmount, SAPL.TotalAmount FROM SaleAndPurchaseLine SAPL INNER JOIN InventoriedItem II ON SAPL.ItemRecordId = II.ItemId WHERE ((SAPL.SaleAndPurchaseRecordId = @eventId) AND (SAPL.RecordType = 24) AND (NOT (SAPL.Quantity=0)) AND (SAPL.LineType = 0))";
            var totalAmountDataSet = new System.Data.DataSet();
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand
                {
                    CommandText = totalAmountQuery,
                    Connection = _dbConnection
                })
                {
                    cm.Parameters.AddWithValue("@eventId", businessEventId);
                    da.SelectCommand = cm;
                    da.Fill(totalAmountDataSet);
                }
            }

            var totalAmountCache = new Dictionary<int, decimal>();
            foreach (var row in totalAmountDataSet.Tables[0].Select())
            {
                // The query already excludes zero quantities; substituting 1 only keeps the
                // division defined.
                decimal quantity = ((decimal)row[1] != 0M ? (decimal)row[1] : 1M);
                decimal costPrice = (decimal)row[2]; // calculate from cogs

                // Unit cost is CogsAmount / Quantity rounded to 4 places away from zero, e.g.
                // 25.00 / 4 = 6.25; TotalAmount is selected but not used.
                totalAmountCache.Add((int)row[0], Math.Round(costPrice / quantity, 4, MidpointRounding.AwayFromZero));
            }

            // For each Business Event Line
            var memo = eventRow.IsMemoNull() ? string.Empty : eventRow.Memo;
            foreach (var eventLine in eventLineDataTable)
            {
                _lineCount++;

                double qty = Convert.ToDouble(eventLine.UnitCount);

                // Sold-item ratios scale quantity and unit cost the same way as purchase ratios,
                // e.g. 3 units at 9.00 with ratio 3 become 9 units at 3.00.
                if (UpgradeVersionLegacyToV1Helper.SoldItemRatio.ContainsKey(eventLine.ItemId))
                {
                    double ratio = UpgradeVersionLegacyToV1Helper.SoldItemRatio[eventLine.ItemId];
                    qty = qty * ratio;
                    totalAmountCache[eventLine.LineNumber] = totalAmountCache[eventLine.LineNumber] / Convert.ToDecimal(ratio);
                }

                // Insert 
                if (eventLine.UnitCount == 0)
                {
                    // The line query already filters out zero unit counts, so this branch only
                    // runs for lines that query would not return.
                    CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.ReceiveItem, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        qty,
                        totalAmountCache[eventLine.LineNumber],
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
                else if (eventLine.UnitCount < 0)
                {
                    // A negative sale count puts stock back: it opens a new known-cost pool with
                    // the count made positive, at the COGS unit cost.
                    CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.InvoiceItem2, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        -qty,
                        totalAmountCache[eventLine.LineNumber],
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
                else
                {
                    // A positive sale count consumes open known-cost pools for the item and
                    // location, and any shortfall becomes negative inventory.
                    CreateDecreaseKnownCostPoolTransaction(HuxleyInventoryTransactionType.InvoiceItem2, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        qty,
                        totalAmountCache[eventLine.LineNumber],
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
            }
        }

        /// <summary>
        /// Turns the type 25 lines that CreateBusinessEvent just inserted for a build into pool
        /// transactions, following the same sign rules as adjustments.
        /// </summary>
        private void CreateBuildItemInvTransLine(int businessEventId)
        {
            // Get business event event
            var eventQuery = "SELECT * FROM BusinessEvent WHERE RecordID = @eventId";
            var eventDataTable = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();
            QueryData(eventDataTable, eventQuery, new SqlCeParameter("@eventId", businessEventId));
            var eventRow = eventDataTable.FirstOrDefault();
            if (eventRow == null)
                return;

            // Get Business Event Line with type of 25, order by item id, locaton id.
            var eventLineQuery = "SELECT BEL.* FROM BusinessEventLine BEL INNER JOIN InventoriedItem II ON BEL.ItemId = II.ItemId WHERE (BEL.Type=25) AND (BEL.ParentBusinessEventID = @eventId) ORDER BY BEL.ItemId ASC, BEL.LocationId ASC";
            var eventLineDataTable = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            QueryData(eventLineDataTable, eventLineQuery, new SqlCeParameter("@eventId", businessEventId));

            // For each Business Event Line
            var memo = eventRow.IsMemoNull() ? string.Empty : eventRow.Memo;     
            foreach (var eventLine in eventLineDataTable)
            {
                _lineCount++;

                // Insert 
                if (eventLine.UnitCount == 0)
                {
                    // With a zero count, the line's total Amount is passed as the unit amount, so
                    // a cost-only build line keeps its value on a zero-quantity pool.
                    CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.BuildItem, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        (double)eventLine.UnitCount,
                        eventLine.Amount,
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
                else if (eventLine.UnitCount > 0)
                {
                    CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.BuildItem, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        (double)eventLine.UnitCount,
                        eventLine.UnitAmount,
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
                else
                {
                    // Negative build lines, the consumed components, draw down known-cost pools
                    // using the line's signed UnitAmount.
                    CreateDecreaseKnownCostPoolTransaction(HuxleyInventoryTransactionType.BuildItem, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        -(double)eventLine.UnitCount,
                        eventLine.UnitAmount,
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
            }
        }

        /// <summary>
        /// Turns the type 26 lines that CreateBusinessEvent just inserted for an adjustment into
        /// pool transactions; the event must already exist, or nothing is written.
        /// </summary>
        private void CreateAdjustInventoryInvTransLine(int businessEventId)
        {
            // Get business event event
            var eventQuery = "SELECT * FROM BusinessEvent WHERE RecordID = @eventId";
            var eventDataTable = new BusinessEventAutoInsertDataSet.BusinessEventDataTable();
            QueryData(eventDataTable, eventQuery, new SqlCeParameter("@eventId", businessEventId));
            var eventRow = eventDataTable.FirstOrDefault();
            if (eventRow == null)
                return;

            // Get Business Event Line with type of 26, order by item id, locaton id.
            string eventLineQuery = "SELECT BEL.* FROM BusinessEventLine BEL INNER JOIN InventoriedItem II ON BEL.ItemId = II.ItemId WHERE (BEL.Type=26) AND (BEL.ParentBusinessEventID = @eventId) ORDER BY BEL.ItemId ASC, BEL.LocationId ASC";
            var eventLineDataTable = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            QueryData(eventLineDataTable, eventLineQuery, new SqlCeParameter("@eventId", businessEventId));

            // For each Business Event Line
            var memo = eventRow.IsMemoNull() ? string.Empty : eventRow.Memo;     
            foreach (var eventLine in eventLineDataTable)
            {
                _lineCount++;

                // Insert 
                if (eventLine.UnitCount == 0)
                {
                    // As for builds, a zero-count line passes its total Amount as the unit amount.
                    CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.Adjust, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        (double)eventLine.UnitCount,
                        eventLine.Amount,
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
                else if (eventLine.UnitCount > 0)
                {
                    CreateKnowCostInvTransaction(HuxleyInventoryTransactionType.Adjust, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        (double)eventLine.UnitCount,
                        eventLine.UnitAmount,
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
                else
                {
                    CreateDecreaseKnownCostPoolTransaction(HuxleyInventoryTransactionType.Adjust, HuxleyInventoryEntryType.Managed,
                        eventRow.DateOccurred, memo, eventRow.RecordID,
                        eventLine.ItemId,
                        eventLine.LocationId,
                        -(double)eventLine.UnitCount,
                        eventLine.UnitAmount,
                        _itemInfoList.GetItemAssetAcctId(eventLine.ItemId),
                        _itemInfoList.GetItemCogsAcctId(eventLine.ItemId));        
                }
            }
        }

        /// <summary>
        /// Consumes a positive quantity from the open Type 1 pools of the item and location.
        /// Example: to take 7 from pools of 5 and 4, the first pool is emptied and closed
        /// (transaction -5) and the second drops to 2 (transaction -2); with only the pool of 5,
        /// the remaining 2 become a negative-inventory pool.
        /// </summary>
        private void CreateDecreaseKnownCostPoolTransaction(HuxleyInventoryTransactionType type, HuxleyInventoryEntryType entryType, DateTime transDate, string memo, int eventId, int itemId, int locationId, double quantity, decimal unitAmount, int? assetAcctId, int? costOfSalesAcctId)
        {
            // quantity == 0
            if (quantity == 0)
                return;

            // quantity > 0
            double offsetQty = quantity;
            // The pool query has no ORDER BY, so pools are consumed in the order the database
            // returns them.
            var knownCostPool = GetKnownCostPool(itemId, locationId);
            if (knownCostPool != null)
            {
                foreach (InventoryPoolDataSet.InventoryPoolRow pool in knownCostPool)
                {
                    double poolQty;

                    // New out qty >= stock qty
                    if (offsetQty >= pool.Quantity)
                    {
                        poolQty = pool.Quantity;
                        offsetQty -= poolQty;

                        pool.Quantity = 0;
                        pool.IsClosed = true;
                    }
                    else
                    {
                        poolQty = offsetQty;
                        pool.Quantity -= poolQty;

                        offsetQty = 0;
                    }

                    // Each transaction records the caller's unit amount, not the pool's own unit
                    // price; the pool row is saved after its transaction is inserted.
                    CreateInventoryTransaction(type, entryType, transDate, memo, eventId, null, null, pool.RecordID, itemId, assetAcctId, costOfSalesAcctId, -poolQty, unitAmount);

                    UpdateInventoryPool(pool);

                    if (offsetQty == 0)
                        break;
                }
            }

            // Whatever the open pools could not cover is booked as negative inventory at the same
            // unit amount.
            if (offsetQty > 0)
            {
                CreateNegInvTransaction(type, entryType, transDate, memo, eventId, itemId, locationId, offsetQty, unitAmount, assetAcctId, costOfSalesAcctId);
            }
        }

        /// <summary>
        /// Opens a known-cost pool for the full quantity and records a matching transaction against
        /// that new pool.
        /// </summary>
        private void CreateKnowCostInvTransaction(HuxleyInventoryTransactionType type, HuxleyInventoryEntryType entryType, 
            DateTime transDate, string memo, int eventId, int itemId, int locationId, double quantity, 
            decimal unitAmount, int? assetAcctId, int? costOfSalesAcctId)
        {
            var invPoolId = CreateKnownCostPool(itemId, quantity, unitAmount, locationId);
            CreateInventoryTransaction(type, entryType, transDate, memo, eventId, null, null, invPoolId, itemId, assetAcctId, costOfSalesAcctId, quantity, unitAmount);
        }

        /// <summary>
        /// Same consumption rule as CreateDecreaseKnownCostPoolTransaction, but draws from open
        /// Type 2 pools; callers pass a positive quantity.
        /// </summary>
        private void CreateDecreaseReceiveItemPoolTransaction(HuxleyInventoryTransactionType type,
            HuxleyInventoryEntryType entryType, DateTime transDate, string memo, int eventId, int itemId,
            int locationId, double quantity, decimal unitAmount, int? assetAcctId, int? costOfSalesAcctId)
        {
            // quantity == 0
            if (quantity == 0)
                return;

            // quantity > 0
            double offsetQty = quantity;
            var knownCostPool = GetReceiveItemPool(itemId, locationId);
            if (knownCostPool != null)
            {
                foreach (InventoryPoolDataSet.InventoryPoolRow pool in knownCostPool)
                {
                    double poolQty;

                    // New out qty >= stock qty
                    if (offsetQty >= pool.Quantity)
                    {
                        poolQty = pool.Quantity;
                        offsetQty -= poolQty;

                        pool.Quantity = 0;
                        pool.IsClosed = true;
                    }
                    else
                    {
                        poolQty = offsetQty;
                        pool.Quantity -= poolQty;

                        offsetQty = 0;
                    }

                    CreateInventoryTransaction(type, entryType, transDate, memo, eventId, null, null, pool.RecordID, itemId, assetAcctId, costOfSalesAcctId, -poolQty, unitAmount);

                    UpdateInventoryPool(pool);

                    if (offsetQty == 0)
                        break;
                }
            }

            if (offsetQty > 0)
            {
                CreateNegInvTransaction(type, entryType, transDate, memo, eventId, itemId, locationId, offsetQty, unitAmount, assetAcctId, costOfSalesAcctId);
            }
        }

        /// <summary>
        /// Opens a received-items pool for the full quantity and records a matching transaction
        /// against it.
        /// </summary>
        private void CreateReceiveItemInvTransaction(HuxleyInventoryTransactionType type, HuxleyInventoryEntryType entryType,
            DateTime transDate, string memo, int eventId, int itemId, int locationId, double quantity, 
            decimal unitAmount, int? assetAcctId, int? costOfSalesAcctId)
        {
            var invPoolId = CreateReceivedItemPool(itemId, quantity, unitAmount, locationId);
            CreateInventoryTransaction(type, entryType, transDate, memo, eventId, null, null, invPoolId, itemId, assetAcctId, costOfSalesAcctId, quantity, unitAmount);
        }

        /// <summary>
        /// Takes the uncovered quantity as a positive number and stores both the pool and the
        /// transaction with it negated, e.g. 2 becomes -2.
        /// </summary>
        private void CreateNegInvTransaction(HuxleyInventoryTransactionType type, HuxleyInventoryEntryType entryType,
            DateTime transDate, string memo, int eventId, int itemId, int locationId, double quantity,
            decimal unitAmount, int? assetAcctId, int? costOfSalesAcctId)
        {
            var invPoolId = CreateNegInventoryPool(itemId, -quantity, unitAmount, locationId);
            CreateInventoryTransaction(type, entryType, transDate, memo, eventId, null, null, invPoolId, itemId, assetAcctId, costOfSalesAcctId, -quantity, unitAmount);
        }

        /// <summary>
        /// Every caller in this class passes null for the non-financial and reversal event ids; the
        /// reference is always written as an empty string.
        /// </summary>
        private void CreateInventoryTransaction(HuxleyInventoryTransactionType type, HuxleyInventoryEntryType entryType, DateTime transDate, string memo, int eventId, int? nonFinEventId, int? revEventId, int invPoolId, int itemId, int? assetAcctId, int? costOfSalesAcctId, double quantity, decimal unitAmount)
        {
            _inventoryTransactionTableAdapter.Insert(string.Empty, transDate, memo, eventId, quantity, unitAmount, invPoolId, itemId, 
                (int)type, nonFinEventId, revEventId, (int)entryType, assetAcctId, costOfSalesAcctId);
        }

        /// <summary>
        /// Returns the open Type 1 pools for one item and location as editable rows, so the caller
        /// can change Quantity and IsClosed and save them through UpdateInventoryPool.
        /// </summary>
        private IEnumerable<InventoryPoolDataSet.InventoryPoolRow> GetKnownCostPool(int itemId, int locationId)
        {
            var tblPool = new InventoryPoolDataSet.InventoryPoolDataTable();
            var strSql =
                "SELECT * FROM InventoryPool WHERE (Type=1) AND (IsClosed=0) AND (ItemId = @itemId) AND (LocationId = @locationId)";
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand
                {
                    CommandText = strSql,
                    Connection = _dbConnection
                })
                {
                    cm.Parameters.AddWithValue("@itemId", itemId);
                    cm.Parameters.AddWithValue("@locationId", locationId);
                    da.SelectCommand = cm;
                    da.Fill(tblPool);
                }
            }

            return tblPool;
        }

        /// <summary>
        /// Type 2 counterpart of GetKnownCostPool, used for the consumption of received-items
        /// pools.
        /// </summary>
        private IEnumerable<InventoryPoolDataSet.InventoryPoolRow> GetReceiveItemPool(int itemId, int locationId)
        {
            var tblPool = new InventoryPoolDataSet.InventoryPoolDataTable();
            var strSql =
                "SELECT * FROM InventoryPool WHERE (Type=2) AND (IsClosed=0) AND (ItemId = @itemId) AND (LocationId = @locationId)";
            using (var da = new SqlCeDataAdapter())
            {
                using (var cm = new SqlCeCommand
                {
                    CommandText = strSql,
                    Connection = _dbConnection
                })
                {
                    cm.Parameters.AddWithValue("@itemId", itemId);
                    cm.Parameters.AddWithValue("@locationId", locationId);
                    da.SelectCommand = cm;
                    da.Fill(tblPool);
                }
            }

            return tblPool;
        }

        /// <summary>
        /// Saves the row's changes through the pool adapter.
        /// </summary>
        private void UpdateInventoryPool(DataRow pool)
        {
            _inventoryPoolTableAdapter.Update(pool);
        }
        
        private int CreateKnownCostPool(int itemId, double quantity, decimal unitPrice, int locationId)
        {
            return CreateInventoryPool(itemId, quantity, unitPrice, HuxleyInventoryPoolType.KnownCost, locationId);
        }

        private int CreateReceivedItemPool(int itemId, double quantity, decimal unitPrice, int locationId)
        {
            return CreateInventoryPool(itemId, quantity, unitPrice, HuxleyInventoryPoolType.ReceivedItems, locationId);
        }
        
        private int CreateNegInventoryPool(int itemId, double quantity, decimal unitPrice, int locationId)
        {
            return CreateInventoryPool(itemId, quantity, unitPrice, HuxleyInventoryPoolType.NegInventory, locationId);
        }
        
        /// <summary>
        /// Returns the value of the adapter's Insert, which callers use as the pool id; the last
        /// argument is true only for a zero quantity.
        /// </summary>
        private int CreateInventoryPool(int itemId, double quantity, decimal unitPrice, HuxleyInventoryPoolType poolType, int locationId)
        {
            return _inventoryPoolTableAdapter.Insert(itemId, locationId, unitPrice, quantity, (int)poolType, 0M, (quantity == 0));
        }

        /// <summary>
        /// Records which legacy entry window created the event as an integer property under the
        /// CreatedByScreen key.
        /// </summary>
        private void CreateEventProperty(int eventId, int sourceWindow)
        {
            _eventPropertyTableAdapter.Insert((int)EventPropertyType.PropertyInt, eventId, 
                EventPropertyKeys.CreatedByScreen, null, sourceWindow, null, null, null, null);
        }

        /// <summary>
        /// Writes a business event row after refreshing the table's identity seed.
        /// CreateBusinessEvent uses the value returned by Insert as the new event's id.
        /// </summary>
        private int InsertBusinessEvent(int type, DateTime dateOccurred, bool is13Period, string description, string memo,
            int? categoryId, bool isEditable, bool isSystem)
        {
            // The identity is reset before each insert because rows may have been imported with
            // explicit ids.
            MigrateStepHelpers.UpdateIdentityForTable("BusinessEvent", DestDbCeConnection);

            // A fresh adapter on the destination connection is created for every insert and stored
            // in the field.
            _businessEventTableAdapter = new BusinessEventTableAdapter() { Connection = DestDbCeConnection };

            return _businessEventTableAdapter.Insert(type, dateOccurred, description, memo, 
                categoryId,
                null, null, null, null,
                string.Empty,
                null, null, null, null, null, null,
                is13Period,
                string.Empty,
                null,
                string.Empty,
                null, null, null,
                string.Empty, string.Empty, string.Empty,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                isEditable,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                isEditable,
                null, null,
                new DateTime?(dateOccurred), // AF_InsertDateTime
                isSystem, // AF_IsSystem
                string.Empty, string.Empty, string.Empty,
                null,
                false);
        }

        /// <summary>
        /// Copies a prepared event line into BusinessEventLine, turning null-flagged columns into
        /// nullable arguments, and returns the identity that MigrateStepHelpers.SelectIdentity
        /// reads afterwards.
        /// </summary>
        private int InsertBusinessEventLine(BusinessEventLineAutoInsertDataSet.BusinessEventLineRow bel)
        {
            decimal amountForeign = bel.AmountForeign;
            decimal unitAmountForeign = bel.UnitAmountForeign;
            int? jobId = null;

            if (!bel.IsJobIdNull())
            {
                jobId = bel.JobId;
            }
            decimal? unitIncAmount = null;

            if (!bel.IsUnitAmountInclusiveNull())
            {
                unitIncAmount = bel.UnitAmountInclusive;
            }
            decimal? unitIncAmountForeign = null;

            if (!bel.IsUnitAmountInclusiveForeignNull())
            {
                unitIncAmountForeign = bel.UnitAmountInclusiveForeign;
            }

            // Update the identity field to the lastly imported record
            MigrateStepHelpers.UpdateIdentityForTable("BusinessEventLine", DestDbCeConnection);

            _businessEventLineTableAdapter = new BusinessEventLineTableAdapter() { Connection = DestDbCeConnection };
            // An AccountId of 0 is written as null; CreateInvAdjustEventLine leaves 0 on lines
            // with no amount.
            _businessEventLineTableAdapter.Insert(
                bel.Type,
                (bel.AccountId == 0) ? (int?)null : bel.AccountId,
                null,
                bel.Amount,
                amountForeign,
                jobId,
                bel.Description,
                null,
                bel.ParentBusinessEventId,
                bel.UnitCount,
                bel.UnitAmount,
                unitAmountForeign,
                null,
                bel.ItemId,
                null,
                null,
                bel.LocationId,
                null,
                bel.LineNumber,
                null,
                null,
                null,
                null,
                null,
                false,
                null,
                null,
                null,
                null,
                unitIncAmount,
                unitIncAmountForeign,
                null,
                null);

            return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
        }

        /// <summary>
        /// Rebuilds one build or adjustment cash set as a business event with lines, an event
        /// property and a journal, then creates its inventory transactions. An empty set writes
        /// nothing.
        /// </summary>
        private void CreateBusinessEvent(int cashSetId)
        {
            var query = "SELECT * FROM CashTransaction WHERE SetId = @setId ORDER BY LineNumber ASC";
            var ds = new CashTransactionDataSet.CashTransactionDataTable();

            QueryData(ds, query, new SqlCeParameter("@setId", cashSetId));

            var transactionLine = ds.FirstOrDefault();

            if (transactionLine != null)
            {
                // EntryWindow 35 marks an inventory adjustment, and any other window is treated as
                // a build.
                var type = (transactionLine.EntryWindow == 35) ? (int)HuxleyEventType.InventoryAdjust : (int)HuxleyEventType.BuildItem;
                var transDate = transactionLine.TransDate;
                // The 13th-period flag comes from bit 9 of the first row's Cf field; the journal
                // header uses ThePeriod instead.
                var is13Period = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, 9/*sCASH_SET_IS_13TH*/);
                var reference = transactionLine.IdNumber;
                var memo = transactionLine.IsMemoRecordIdNull()
                    ? string.Empty
                    : _memodata.GetMemo1(transactionLine.MemoRecordId);
                int? categoryId;
                if (_cashCategoryMapCount < 1 || !_cashCategoryMap.ContainsKey(transactionLine.RecordID))
                {
                    categoryId = null;
                }
                else
                {
                    categoryId = _cashCategoryMap[transactionLine.RecordID];
                }

                var eventlines = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();
                bool isEditable = true;

                if (type == (int)HuxleyEventType.InventoryAdjust)
                {
                    // Adjustments are editable only when not linked to a negative invoice and not
                    // flagged by Cf bit 29; builds stay editable.
                    isEditable = (transactionLine.IsNegInvoiceRecordIdNull() && !DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, 29/*sCASH_SET_ADJUST_IS_AMOUNT*/));
                    eventlines.AddRange(CreateInvAdjustEventLine(ds));
                }
                else if (type == (int)HuxleyEventType.BuildItem)
                {
                    eventlines.AddRange(CreateBuildItemEventLine(ds));
                }

                var businessEventId = InsertBusinessEvent(type, transDate, is13Period,
                    reference, memo, categoryId, isEditable, false);

                var cashEventInfo = new CashEventInfo
                {
                    BusinessEventId = businessEventId,
                    DepositStatus = transactionLine.DepositStatus
                };
                // Records the cash set's first RecordID against the new event id and deposit
                // status for lookups elsewhere in the upgrade.
                UpgradeVersionLegacyToV1Helper.CashEventIdMapper.Add(transactionLine.RecordID, cashEventInfo);

                // Now we can update the business event lines
                eventlines.ForEach(r => r.ParentBusinessEventId = businessEventId);

                // Insert the new lines into the Business Event Line table
                eventlines.ForEach(r => InsertBusinessEventLine(r));

                // The entry window number is stored as the event property value, so it is cast
                // from the row's EntryWindow.
                CreateEventProperty(businessEventId, (int)transactionLine.EntryWindow);

                CreateJournal(ds, businessEventId);

                // The inventory pass reads back the BusinessEventLine rows by parent id, so it
                // must follow the line inserts above.
                if (type == (int)HuxleyEventType.InventoryAdjust)
                {
                    // Now Create inventory trans
                    CreateAdjustInventoryInvTransLine(businessEventId);
                }
                else if (type == (int)HuxleyEventType.BuildItem)
                {
                    // Now Create inventory trans
                    CreateBuildItemInvTransLine(businessEventId);                    
                }
            }
        }

        /// <summary>
        /// Finds the row with no item at the given line number and returns its job id, or null when
        /// the row or its job is missing.
        /// </summary>
        protected int? GetAdjustInventoryJobId(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, int itemLineNumber)
        {
            var accountRow = cashTransactionSet.Where(line => line.IsItemRecordIdNull() && line.LineNumber == itemLineNumber).FirstOrDefault();
            
            if (accountRow == null)
                return null;

            if (!accountRow.IsJobRecordIdNull())
            {
                return accountRow.JobRecordId;
            }

            return null;
        }

        /// <summary>
        /// Splits the set into account rows (no item) and item rows and builds one adjust line per
        /// item row. Credits are negated using Cf bit 8. A running total starts at the first
        /// account row's signed amount, and each line with an amount adds to it.
        /// </summary>
        private List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> CreateInvAdjustEventLine(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            var eventLine = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            var eventLines = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();

            var accounts = cashTransactionSet.Where(line => line.IsItemRecordIdNull()).OrderBy(line => line.LineNumber);
            var itemLines = cashTransactionSet.Where(line => !line.IsItemRecordIdNull()).OrderBy(line => line.LineNumber);

            int lineNumber = 0;

            int i = 0;
            // With no account rows, the running total starts at zero and item lines only take an
            // account by advancing below.
            CashTransactionDataSet.CashTransactionRow itemLine= (accounts .Count() != 0 ) ? accounts.ElementAt(i) : null;
            decimal amount = (itemLine != null) ? (DataConversionUtility.GetBooleanFromBitFields(itemLine.Cf, 8/*sCASH_IS_CREDIT*/) ? -itemLine.Amount : itemLine.Amount) : 0.0000M;
            foreach (var cashtransactionline in itemLines)
            {
                var bel = eventLine.NewBusinessEventLineRow();
                bel.AccountId = 0;
                bel.Type = (int)HuxleyEventLineType.AdjustInventory;
                bel.LineNumber = lineNumber;
                bel.UnitCount = (decimal)cashtransactionline.Units;
                bel.Amount = DataConversionUtility.GetBooleanFromBitFields(cashtransactionline.Cf, 8/*sCASH_IS_CREDIT*/) ? -cashtransactionline.Amount : cashtransactionline.Amount;
                bel.AmountForeign = DataConversionUtility.GetBooleanFromBitFields(cashtransactionline.Cf, 8/*sCASH_IS_CREDIT*/) ? -cashtransactionline.AmountForeign : cashtransactionline.AmountForeign;
                bel.UnitAmount = (bel.UnitCount == 0) ? 0 : (bel.Amount / bel.UnitCount);
                bel.UnitAmountForeign = (bel.UnitCount == 0) ? 0 : (bel.AmountForeign / bel.UnitCount);
                bel.LocationId = cashtransactionline.IsLocationRecordIdNull() ? _defLocationId : cashtransactionline.LocationRecordId;
                bel.ItemId = cashtransactionline.ItemRecordId;
                bel.Description = cashtransactionline.IsLineMemoRecordIdNull()
                    ? string.Empty
                    : _memodata.GetMemo1(cashtransactionline.LineMemoRecordId);

                var thejobId = GetAdjustInventoryJobId(cashTransactionSet, cashtransactionline.LineNumber - accounts.Count()/*parent*/);
                if (thejobId != null)
                    bel.JobId = (int)thejobId;

                // When the running total has reached zero, the next account row takes over.
                // Example: an account of 100 with items -60 and -40 nets to 0, so a later item of
                // -50 moves to the next account row. This requires a further account row, since
                // ElementAt throws past the end.
                if (amount == 0 && bel.Amount != 0)
                {
                    i++;
                    itemLine = accounts.ElementAt(i);
                    amount = (DataConversionUtility.GetBooleanFromBitFields(itemLine.Cf, 8/*sCASH_IS_CREDIT*/) ? -itemLine.Amount : itemLine.Amount);
                }

                // Zero-amount lines keep AccountId 0, which InsertBusinessEventLine stores as
                // null.
                if (bel.Amount != 0)
                {
                    bel.AccountId = accounts.ElementAt(i).AccountRecordId;
                }

                eventLines.Add(bel);
                lineNumber++;

                amount = amount + bel.Amount;
            }

            return eventLines;
        }

        /// <summary>
        /// Builds one build line per item row, signing amounts by Cf bit 8 and taking the account
        /// and job from the row itself.
        /// </summary>
        private List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow> CreateBuildItemEventLine(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet)
        {
            var eventLine = new BusinessEventLineAutoInsertDataSet.BusinessEventLineDataTable();
            var eventLines = new List<BusinessEventLineAutoInsertDataSet.BusinessEventLineRow>();

            var itemLines = cashTransactionSet.Where(line => !line.IsItemRecordIdNull()).OrderBy(line => line.LineNumber);

            int lineNumber = 0;

            foreach (var cashtransactionline in itemLines)
            {
                var bel = eventLine.NewBusinessEventLineRow();
                bel.Type = (int)HuxleyEventLineType.BuildItem;
                bel.LineNumber = lineNumber;
                bel.UnitCount = (decimal)cashtransactionline.Units;
                bel.Amount = DataConversionUtility.GetBooleanFromBitFields(cashtransactionline.Cf, 8/*sCASH_IS_CREDIT*/) ? -cashtransactionline.Amount : cashtransactionline.Amount;
                bel.AmountForeign = DataConversionUtility.GetBooleanFromBitFields(cashtransactionline.Cf, 8/*sCASH_IS_CREDIT*/) ? -cashtransactionline.AmountForeign : cashtransactionline.AmountForeign;
                // Unit amounts are the signed amount divided by units, with zero used when units
                // are zero to avoid dividing by zero.
                bel.UnitAmount = (bel.UnitCount == 0) ? 0 : (bel.Amount / bel.UnitCount);
                bel.UnitAmountForeign = (bel.UnitCount == 0) ? 0 : (bel.AmountForeign / bel.UnitCount); ;
                bel.LocationId = cashtransactionline.IsLocationRecordIdNull() ? _defLocationId : cashtransactionline.LocationRecordId;
                bel.ItemId = cashtransactionline.ItemRecordId;
                bel.AccountId = cashtransactionline.AccountRecordId;
                bel.Description = cashtransactionline.IsLineMemoRecordIdNull()
                    ? string.Empty
                    : _memodata.GetMemo1(cashtransactionline.LineMemoRecordId);
                if (!cashtransactionline.IsJobRecordIdNull())
                {
                    bel.JobId = cashtransactionline.JobRecordId;
                }

                eventLines.Add(bel);
                lineNumber++;
            }

            return eventLines;
        }
        /// <summary>
        /// Insert the journal transaction and journal lines for the cash transaction set
        /// </summary>
        /// <param name="cashTransactionSet"></param>
        /// <param name="businessEventId"></param>
        private void CreateJournal(IEnumerable<CashTransactionDataSet.CashTransactionRow> cashTransactionSet, int? businessEventId)
        {
            // The rows must begin at LineNumber 0: a header is created there, and any row reached
            // while jTransId is still 0 makes InsertJournalLine throw. Each LineNumber 0 row
            // starts a new header.
            var jTransId = 0;

            foreach (var cashTransactionLine in cashTransactionSet)
            {
                // We only want to insert the Journal transaction data once per transaction
                if (cashTransactionLine.LineNumber == 0)
                {
                    // Add the header and the first line
                    jTransId = InsertJournalTransaction(cashTransactionLine, businessEventId);
                }

                InsertJournalLine(jTransId, cashTransactionLine);
            }
        }

        /// <summary>
        /// Returns the currency id for a currency tag, but null when the tag is missing or its
        /// currency is the local currency.
        /// </summary>
        protected int? GetForeignCurrencyId(int tagId)
        {
            var query = "SELECT * from CurrencyTag WHERE RecordID = @tagId";
            var ds = new CurrencyTagDataSet.CurrencyTagDataTable();

            QueryData(ds, query, new SqlCeParameter("@tagId", tagId));

            int? result = null;

            if (0 < ds.Count)
            {
                var row = ds.FirstOrDefault();

                if (row != null)
                {
                    result = row.CurrencyRecordId;
                    if (UpgradeVersionLegacyToV1Helper.LocalCurrencyId == result)
                        result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the tag's exchange rate, or 1 when the tag does not exist.
        /// </summary>
        protected double GetCurrencyExchangeRate(int tagId)
        {
            var query = "SELECT * from CurrencyTag WHERE RecordID = @tagId";
            var ds = new CurrencyTagDataSet.CurrencyTagDataTable();

            QueryData(ds, query, new SqlCeParameter("@tagId", tagId));

            double result = 1;

            if (0 < ds.Count)
            {
                var row = ds.FirstOrDefault();

                if (row != null)
                {
                    result = row.ExchangeRate;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the journal header from the first cash row, stamped with the migration user and
        /// session and the current service time, and returns the adapter's Insert result as the
        /// header id.
        /// </summary>
        private int InsertJournalTransaction(CashTransactionDataSet.CashTransactionRow transactionLine, int?businessEventId)
        {
            int? journalBusinessEventId = businessEventId;
            DateTime? transDate = transactionLine.TransDate;
            DateTime? entryDate = transactionLine.EntryDateTime;
            int journalSource = transactionLine.SourceJournal;
            // The period flag here comes from ThePeriod equal to 13, not from the Cf bit used for
            // the business event.
            bool is13Period = transactionLine.ThePeriod == 13;
            int status = 0;
            var memo = transactionLine.IsMemoRecordIdNull()
                ? string.Empty
                : _memodata.GetMemo1(transactionLine.MemoRecordId);
            var reference = transactionLine.IdNumber;
            int? foreignCurrencyId = null;
            string foreignCurrencyCode = null;
            if (!transactionLine.IsCurrencyTagRecordIdNull())
            {
                // The foreign currency id and code come from the upgrade's currency mapper;
                // without a tag or a found tag, both stay null.
                var tag = GetForeignCurrencyTag(transactionLine.CurrencyTagRecordId);

                if (tag != null)
                {
                    CurrencyInfo info = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper(tag.CurrencyRecordId);
                    foreignCurrencyId = info.Id;
                    foreignCurrencyCode = info.Code;
                }
            }

            var uscontext = UserSessionMigrationContext.GetInstance();

            return _journalTransactionTableAdapter.Insert(journalSource, memo, is13Period, transDate, journalBusinessEventId,
                entryDate, foreignCurrencyId, foreignCurrencyCode, status, reference, 
                uscontext.CurrentUserId, uscontext.CurrentSessionId, 
                DateUtility.NowForServices(), (int)ObjectsState.Inserted, null, new Byte[0]);
        }

        /// <summary>
        /// Adds one journal line under an existing header; a header id of 0 means no header was
        /// created and raises an upgrader exception.
        /// </summary>
        private void InsertJournalLine(int jTranId, CashTransactionDataSet.CashTransactionRow transactionLine)
        {
            if(jTranId == 0)
                throw new HuxleyUpgraderException((int)ExceptionCodes.U_NoHeaderData, "Missing Journal Transaction Header Data");

            bool isCredit = DataConversionUtility.GetBooleanFromBitFields(transactionLine.Cf, 8/*sCASH_IS_CREDIT*/);
            // A line counts as reconciled when its status is at or above the banked-and-reconciled
            // value.
            bool isReconciled = transactionLine.Status >= (int)CashTransactionStatus.CASH_SET_BANKED_IS_RECON;
            var memo = transactionLine.IsLineMemoRecordIdNull()
                ? string.Empty
                : _memodata.GetMemo1(transactionLine.LineMemoRecordId);

            // Journal amounts are stored as they are, with a separate credit flag, unlike business
            // event lines, where credits are negated.
            _journalLineTableAdapter.Insert(jTranId, memo,
                transactionLine.IsAccountRecordIdNull() ? (int?)null : transactionLine.AccountRecordId,
                transactionLine.Amount,
                transactionLine.AmountForeign, isCredit, 
                transactionLine.IsJobRecordIdNull() ? (int?)null : transactionLine.JobRecordId, 
                isReconciled, transactionLine.IsReconDateNull() ? (DateTime?)null : transactionLine.ReconDate);
        }

        /// <summary>
        /// Value kinds for event property rows; CreateEventProperty writes only PropertyInt.
        /// </summary>
        protected enum EventPropertyType
        {
            PropertyInt = 1,
            PropertyString = 2,
            PropertyReal = 3,
            PropertyBool = 4,
            PropertyDatetime = 5,
        }
    }
}
