/*
 * Declares the inventory transaction table and an adapter that inserts into it. Each row records a
 * dated movement of an item against an inventory pool, with quantity, unit cost, type, event ids
 * and account ids. The row type adds no properties of its own, so rows are written here through
 * the adapter's Insert. Insert passes its fourteen values to InsertRow in column-list order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class InventoryTransactionDataSet : DataSet
    {
        public class InventoryTransactionDataTable : TypedTable<InventoryTransactionRow>
        {
            /// <summary>
            /// The table has fifteen columns: RecordID, followed by the fourteen that the adapter
            /// inserts.
            /// </summary>
            public InventoryTransactionDataTable()
                : base("InventoryTransaction", "RecordID", "RecordID", typeof(int), "Reference", typeof(string), "TransactionDate", typeof(DateTime),
                    "Memo", typeof(string), "BusinessEventId", typeof(int), "Quantity", typeof(double), "UnitCost", typeof(decimal),
                    "InventoryPoolId", typeof(int), "ItemId", typeof(int), "Type", typeof(int), "NonFinancialEventId", typeof(int),
                    "ReversalEventId", typeof(int), "EntryType", typeof(int), "AssetAccountId", typeof(int), "CostOfSalesAccountId", typeof(int))
            {
            }
        }

        public class InventoryTransactionRow : TypedRow
        {
            internal InventoryTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryTransactionDataSetTableAdapters
{
    public class InventoryTransactionTableAdapter : TableAdapterBase<InventoryTransactionDataSet.InventoryTransactionDataTable>
    {
        public InventoryTransactionTableAdapter()
            : base("Reference,TransactionDate,Memo,BusinessEventId,Quantity,UnitCost,InventoryPoolId,ItemId,Type,NonFinancialEventId," +
                "ReversalEventId,EntryType,AssetAccountId,CostOfSalesAccountId")
        {
        }

        /// <summary>
        /// The non-financial event id, the reversal event id and both account ids are nullable.
        /// Reference and memo are strings, so they may also be passed as null.
        /// </summary>
        public int Insert(string reference, DateTime transactionDate, string memo, int businessEventId, double quantity, decimal unitCost,
            int inventoryPoolId, int itemId, int type, int? nonFinancialEventId, int? reversalEventId, int entryType, int? assetAccountId,
            int? costOfSalesAccountId) =>
            InsertRow(reference, transactionDate, memo, businessEventId, quantity, unitCost, inventoryPoolId, itemId, type, nonFinancialEventId,
                reversalEventId, entryType, assetAccountId, costOfSalesAccountId);
    }
}
