/*
 * Reads inventory-affecting transactions from a SQL Server Compact database and turns each header
 * row into an InventoryEvent, keeping the result cached in memory. GetInventoryEventList runs the
 * query on first use or when asked to rebuild. Each row is mapped to an event type by its source
 * window. GetInventoryEventCount runs a separate counting query on the same connection and leaves
 * the cache alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class InventoryEventList
    {
        /// <summary>
        /// Source window codes that the query filters on; GetInventoryEvent compares column 0
        /// against them to pick the event type.
        /// </summary>
        private const short SalesOwner = 26;
        private const short AdjustInvOwner = 35;
        private const short BuildItemOwner = 36;
        private readonly SqlCeConnection _connection;
        /// <summary>
        /// Null until the first GetInventoryEventList call, then reused until a rebuild is
        /// requested.
        /// </summary>
        private List<InventoryEvent> _inventoryEventList;

        public InventoryEventList(SqlCeConnection dbConnection)
        {
            _connection = dbConnection;
        }
        ~InventoryEventList()
        {
            if (_inventoryEventList != null)
                _inventoryEventList.Clear();
        }

        /// <summary>
        /// Expects columns in the query's order: window, date, set id, invoice record id, status.
        /// Adjustment and build rows return before column 3 is read and use the set id; every other
        /// row uses the invoice record id.
        /// </summary>
        private static InventoryEvent GetInventoryEvent(DataRow element)
        {
            var sourceWindow = (short) element[0];
            var transDate = (DateTime) element[1];
            if (sourceWindow == AdjustInvOwner)
                return new InventoryEvent(HuxleyEventLineType.AdjustmentItemEvent, (int) element[2], transDate);
           
            if (sourceWindow == BuildItemOwner)
                return new InventoryEvent(HuxleyEventLineType.BuildItemEvent, (int) element[2], transDate);
         
            var invoiceRecordId = (int) element[3];
            if (sourceWindow == SalesOwner)
                return new InventoryEvent(HuxleyEventLineType.SaleDeliverItemEvent, invoiceRecordId, transDate);

            // The query lets only window 27 rows reach this point; a status of 1 gives a purchase
            // receive event, and any other status gives a bill receive event.
            return 1 == (short)element[4] ? new InventoryEvent(HuxleyEventLineType.PurchaseReceiveItemEvent, invoiceRecordId, transDate) : new InventoryEvent(HuxleyEventLineType.BillReceiveItemEvent, invoiceRecordId, transDate);
        }
        private void InitiateInventoryEventList()
        {
            if (_inventoryEventList != null)
                _inventoryEventList.Clear();

            // Only header lines (LineNumber 0) are read, and ordering by date then invoice record
            // id sets the order of the returned events.
            string select = "SELECT CS.SourceWindow, CS.TransDate, CS.SetId, CS.InvoiceRecordId, SP.Status FROM " +
                "CashTransaction CS LEFT JOIN SaleAndPurchase SP ON SP.RecordID = CS.InvoiceRecordId " +
            $"WHERE (CS.LineNumber = 0) AND ((CS.SourceWindow = {AdjustInvOwner}) OR (CS.SourceWindow = {BuildItemOwner})" +
            $" OR  (((CS.SourceWindow = {SalesOwner}) OR (CS.SourceWindow = 27)) AND (SP.InvType In (1,3)) AND (SP.Status>1))) ORDER BY CS.TransDate, CS.InvoiceRecordId ASC";
            var ds = new DataSet();
            using (var dataAdapter = new SqlCeDataAdapter())
            using (dataAdapter.SelectCommand = new SqlCeCommand(select) { Connection = _connection })
                dataAdapter.Fill(ds);

            // Replaces the cache with one event per result row, in query order.
            _inventoryEventList = ds.Tables[0].Select().Select(element => GetInventoryEvent(element)).ToList();
        }

        public int GetInventoryEventCount()
        {
            // Counts header rows whose set has at least one line for an inventoried item entered
            // through windows 26, 27, 35 or 36.
            var select = "SELECT COUNT(SetId) FROM CashTransaction WHERE LineNumber=0 " +
                "AND SetId IN (SELECT CS.SetId FROM CashTransaction CS INNER JOIN InventoriedItem " +
                "II ON CS.ItemRecordId = II.ItemId WHERE CS.EntryWindow IN (26,27,35,36) GROUP BY CS.SetId)";
            var ds = new DataSet();
            using (var dataAdapter = new SqlCeDataAdapter())
            using (dataAdapter.SelectCommand = new SqlCeCommand(select) { Connection = _connection })
                dataAdapter.Fill(ds);

            return (int)ds.Tables[0].Rows[0][0];

        }
        public IEnumerable<InventoryEvent> GetInventoryEventList(bool rebuild)
        {
            if (_inventoryEventList == null || rebuild)
                InitiateInventoryEventList(); 
            return _inventoryEventList;
        }
        public IEnumerable<InventoryEvent> GetInventoryEventList()
        {
            return GetInventoryEventList(false);
        }
    }
}
