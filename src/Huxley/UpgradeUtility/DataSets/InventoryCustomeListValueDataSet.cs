/*
 * Describes a table that links an item id to a custom list value id, with RecordID first. Its
 * adapter's Insert writes the two link ids and leaves RecordID out of its column list.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class InventoryCustomeListValueDataSet : DataSet
    {
        public class InventoryCustomListValueDataTable : TypedTable<InventoryCustomListValueRow>
        {
            public InventoryCustomListValueDataTable()
                : base("InventoryCustomListValue", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "CustomListValueId", typeof(int))
            {
            }
        }

        public class InventoryCustomListValueRow : TypedRow
        {
            internal InventoryCustomListValueRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryCustomeListValueDataSetTableAdapters
{
    public class InventoryCustomListValueTableAdapter : TableAdapterBase<InventoryCustomeListValueDataSet.InventoryCustomListValueDataTable>
    {
        public InventoryCustomListValueTableAdapter()
            : base("ItemId,CustomListValueId")
        {
        }

        /// <summary>
        /// The arguments go to InsertRow in the order of the column list above, and neither id can
        /// be null.
        /// </summary>
        public int Insert(int itemId, int customListValueId) =>
            InsertRow(itemId, customListValueId);
    }
}
