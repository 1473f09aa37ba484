/*
 * Models inventory pools for each item and location, holding actual and estimated cost, quantity,
 * a Type code and a closed flag. The table marks RecordID as an identity column and offers
 * NewInventoryPoolRow for building rows in memory. Those rows read and write their columns by name
 * through nameof. The adapter writes through InsertIdentity rather than InsertRow.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class InventoryPoolDataSet : DataSet
    {
        public class InventoryPoolDataTable : TypedTable<InventoryPoolRow>
        {
            public InventoryPoolDataTable()
                : base("InventoryPool", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "LocationId", typeof(int),
                    "ActualCost", typeof(decimal), "Quantity", typeof(double), "Type", typeof(int), "EstimatedCost", typeof(decimal),
                    "IsClosed", typeof(bool))
            {
                // Identity is called on the RecordID column named in the base call, after the base
                // constructor has run.
                Identity("RecordID");
            }

            public InventoryPoolRow NewInventoryPoolRow() => NewTypedRow();
        }

        public class InventoryPoolRow : TypedRow
        {
            internal InventoryPoolRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// RecordID has only a getter here. EstimatedCost has a column but no property on this
            /// row.
            /// </summary>
            public int RecordID => Get<int>(nameof(RecordID));
            public int ItemId { get => Get<int>(nameof(ItemId)); set => Set(nameof(ItemId), value); }
            public int LocationId { get => Get<int>(nameof(LocationId)); set => Set(nameof(LocationId), value); }
            public decimal ActualCost { get => Get<decimal>(nameof(ActualCost)); set => Set(nameof(ActualCost), value); }
            public double Quantity { get => Get<double>(nameof(Quantity)); set => Set(nameof(Quantity), value); }
            public int Type { get => Get<int>(nameof(Type)); set => Set(nameof(Type), value); }
            public bool IsClosed { get => Get<bool>(nameof(IsClosed)); set => Set(nameof(IsClosed), value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryPoolDataSetTableAdapters
{
    public class InventoryPoolTableAdapter : TableAdapterBase<InventoryPoolDataSet.InventoryPoolDataTable>
    {
        public InventoryPoolTableAdapter()
            : base("ItemId,LocationId,ActualCost,Quantity,Type,EstimatedCost,IsClosed")
        {
        }

        /// <summary>
        /// None of the seven arguments is nullable, so each call supplies a value for every column
        /// in the adapter's list.
        /// </summary>
        public int Insert(int itemId, int locationId, decimal actualCost, double quantity, int type, decimal estimatedCost, bool isClosed) =>
            InsertIdentity(itemId, locationId, actualCost, quantity, type, estimatedCost, isClosed);
    }
}
