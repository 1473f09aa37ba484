/*
 * Keeps an in-memory table of inventory pools, each holding an item, a location, a quantity and a
 * unit cost, and answers stock questions from it during migration. InitialiseTask loads every pool
 * row through the adapter and must run before any other call. New pools are built as rows of that
 * table. Consumption takes open item pools oldest RecordID first and books any shortfall into a
 * negative pool. Quantity, value and average cost are summed from open item pools only. Changes
 * stay in the loaded table, and nothing here writes them back through the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryPoolDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1.TransactionMigration
{
    public class InventoryPoolMigrationTask
    {
        private readonly InventoryPoolTableAdapter _inventoryPoolTableAdaptor;
        /// <summary>
        /// Owns the loaded pool table. Every query reads its Target, and disposing the handle
        /// releases the table.
        /// </summary>
        private readonly DisposableHandle<InventoryPoolDataSet.InventoryPoolDataTable> _inventoryPoolTableHandle = new DisposableHandle<InventoryPoolDataSet.InventoryPoolDataTable>();
        private bool _disposed;

        #region Constructors

        public InventoryPoolMigrationTask()
        {
            _inventoryPoolTableAdaptor = new InventoryPoolTableAdapter();
        }

        #endregion

        public void InitialiseTask(SqlCeConnection dbConnection)
        {
            _inventoryPoolTableAdaptor.Connection = dbConnection;
            _inventoryPoolTableHandle.Attach(_inventoryPoolTableAdaptor.GetData());
        }

        /// <summary>
        /// Returns the open item pools for one item at one location in RecordID order. The query is
        /// deferred, so it runs against the table each time the result is enumerated.
        /// </summary>
        public IEnumerable<InventoryPoolDataSet.InventoryPoolRow> GetOpenPool(int itemId, int locationId, decimal quantity)
        {
            var openInventoryPool = from inventoryPool in _inventoryPoolTableHandle.Target
                                    where inventoryPool.ItemId == itemId
                                       && !inventoryPool.IsClosed
                                       && inventoryPool.LocationId == locationId
                                       && inventoryPool.Type == (short)InventoryPoolType.ItemInventoryPool
                                    orderby inventoryPool.RecordID
                                    select inventoryPool;

            return openInventoryPool;
        }

        /// <summary>
        /// Builds a new row from the table but does not add it to the table; the caller has to add
        /// it. A zero quantity produces a pool that is already closed. The receive and negative
        /// variants below differ only in the pool type.
        /// </summary>
        public InventoryPoolDataSet.InventoryPoolRow CreateKnownCostPool(int itemId, int locationId, double quantity, decimal unitPrice)
        {
            var newInventoryPool = _inventoryPoolTableHandle.Target.NewInventoryPoolRow();

            newInventoryPool.ActualCost = unitPrice;
            newInventoryPool.IsClosed = quantity == 0;
            newInventoryPool.ItemId = itemId;
            newInventoryPool.LocationId = locationId;
            newInventoryPool.Quantity = quantity;
            newInventoryPool.Type = (short)InventoryPoolType.ItemInventoryPool;

            return newInventoryPool;
        }

        public InventoryPoolDataSet.InventoryPoolRow CreateReceiveItemPool(int itemId, int locationId, double quantity, decimal unitPrice)
        {
            var newInventoryPool = _inventoryPoolTableHandle.Target.NewInventoryPoolRow();

            newInventoryPool.ActualCost = unitPrice;
            newInventoryPool.IsClosed = quantity == 0;
            newInventoryPool.ItemId = itemId;
            newInventoryPool.LocationId = locationId;
            newInventoryPool.Quantity = quantity;
            newInventoryPool.Type = (short)InventoryPoolType.ReceiveItemPool;

            return newInventoryPool;
        }

        public InventoryPoolDataSet.InventoryPoolRow CreateNegInventoryPool(int itemId, int locationId, double quantity, decimal unitPrice)
        {
            var newInventoryPool = _inventoryPoolTableHandle.Target.NewInventoryPoolRow();

            newInventoryPool.ActualCost = unitPrice;
            newInventoryPool.IsClosed = quantity == 0;
            newInventoryPool.ItemId = itemId;
            newInventoryPool.LocationId = locationId;
            newInventoryPool.Quantity = quantity;
            newInventoryPool.Type = (short)InventoryPoolType.NegativeInventoryPool;

            return newInventoryPool;
        }

        /// <summary>
        /// Consumes quantity from open item pools at this location, oldest RecordID first, closing
        /// each pool it empties. For example, with pools of 3 and 5, a request of 6 closes the
        /// first and leaves 2 in the second. A request of 10 closes both and adds a negative pool
        /// of 2 at unitPrice. A request of 0 or less returns an empty list.
        /// </summary>
        public List<InventoryPoolDataSet.InventoryPoolRow> DecreaseKnownCostPool(int itemId, int locationId, double quantity, decimal unitPrice)
        {
            var openInventoryPool = (from inventoryPool in _inventoryPoolTableHandle.Target
                                     where inventoryPool.ItemId == itemId
                                        && !inventoryPool.IsClosed
                                        && inventoryPool.LocationId == locationId 
                                        && inventoryPool.Type == (short)InventoryPoolType.ItemInventoryPool
                                     orderby inventoryPool.RecordID select inventoryPool);

            var usedInventoryPool = new List<InventoryPoolDataSet.InventoryPoolRow>();
            var remainingQty = quantity;

            foreach (var pool in openInventoryPool)
            {
                // Stops once the request is covered, so later pools are left untouched and are not
                // returned.
                if (remainingQty <= 0)
                {
                    break;
                }

                if (remainingQty >= pool.Quantity)
                {
                    remainingQty -= pool.Quantity;
                    pool.Quantity = 0d;
                    pool.IsClosed = true;
                }
                else
                {
                    pool.Quantity -= remainingQty;
                    remainingQty = 0d;
                }

                usedInventoryPool.Add(pool);
            }

            // Only the shortfall goes into the negative pool, and unlike the Create methods, this
            // row is added to the table here.
            if (remainingQty > 0)
            {
                var negativePool = CreateNegInventoryPool(itemId, locationId, remainingQty, unitPrice);
                _inventoryPoolTableHandle.Target.Rows.Add(negativePool);
                usedInventoryPool.Add(negativePool);
            }

            return usedInventoryPool;
        }

        public List<InventoryPoolDataSet.InventoryPoolRow> OffSetNegativeInventoryPool(int itemId, int locationId, double quantity, decimal unitPrice)
        {
            return new List<InventoryPoolDataSet.InventoryPoolRow>();
        }

        /// <summary>
        /// Sums quantity times cost over the open item pools for the item at every location.
        /// Receive and negative pools are excluded.
        /// </summary>
        public decimal GetCurrentValueOnHand(int itemId)
        {
            var currentValueOnHand = 0.0m;
            var openInventoryPool = from inventoryPool in _inventoryPoolTableHandle.Target
                                    where inventoryPool.ItemId == itemId
                                       && !inventoryPool.IsClosed
                                       && inventoryPool.Type == (short)InventoryPoolType.ItemInventoryPool
                                    select inventoryPool;

            foreach (var inventoryPool in openInventoryPool)
            {
                currentValueOnHand += ((decimal)inventoryPool.Quantity * inventoryPool.ActualCost);
            }

            return currentValueOnHand;
        }

        /// <summary>
        /// Computes the quantity-weighted cost of open item pools across all locations: 2 at 10 and
        /// 3 at 15 give 65 / 5 = 13. With no open quantity it returns 0 rather than dividing.
        /// </summary>
        public decimal GetAverageCost(int itemId)
        {
            var averageCost = 0.0m;
            double totalQuantity = 0;
            var totalAmount = 0m;
            var openInventoryPool = from inventoryPool in _inventoryPoolTableHandle.Target
                                    where inventoryPool.ItemId == itemId
                                       && !inventoryPool.IsClosed
                                       && inventoryPool.Type == (short)InventoryPoolType.ItemInventoryPool
                                    select inventoryPool;
            foreach (var inventoryPool in openInventoryPool)
            {
                totalQuantity += inventoryPool.Quantity;
                totalAmount += ((decimal)inventoryPool.Quantity * inventoryPool.ActualCost);
            }
            if (totalQuantity != 0)
            {
                averageCost = totalAmount / (decimal)totalQuantity;
            }
            return averageCost;
        }

        /// <summary>
        /// Totals the open item pool quantity for the item across all locations, in the same double
        /// units as the pool rows.
        /// </summary>
        public double GetQuantityOnHand(int itemId)
        {
            var quantityOnHand = 0d;

            var openInventoryPool = from inventoryPool in _inventoryPoolTableHandle.Target
                                    where inventoryPool.ItemId == itemId
                                       && !inventoryPool.IsClosed
                                       && inventoryPool.Type == (short)InventoryPoolType.ItemInventoryPool
                                    select inventoryPool;

            foreach (var inventoryPool in openInventoryPool)
            {
                quantityOnHand += inventoryPool.Quantity;
            }

            return quantityOnHand;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the table handle and the adapter once; further calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // get rid of managed resources
                    _inventoryPoolTableHandle.Dispose();
                    _inventoryPoolTableAdaptor.Dispose();

                }
            }
            _disposed = true;
        }
    }
}
