/*
 * Stores custom field values for items: each row has an item id, a string Value and a
 * CustomFieldIndex. The adapter's Insert writes those three columns in that order, with RecordID
 * left out of its column list.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemCustomFieldValueDataSet : DataSet
    {
        public class ItemCustomFieldValueDataTable : TypedTable<ItemCustomFieldValueRow>
        {
            public ItemCustomFieldValueDataTable()
                : base("ItemCustomFieldValue", "RecordID", "RecordID", typeof(int), "ItemId", typeof(int), "Value", typeof(string),
                    "CustomFieldIndex", typeof(int))
            {
            }
        }

        public class ItemCustomFieldValueRow : TypedRow
        {
            internal ItemCustomFieldValueRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemCustomFieldValueDataSetTableAdapters
{
    public class ItemCustomFieldValueTableAdapter : TableAdapterBase<ItemCustomFieldValueDataSet.ItemCustomFieldValueDataTable>
    {
        public ItemCustomFieldValueTableAdapter()
            : base("ItemId,Value,CustomFieldIndex")
        {
        }

        /// <summary>
        /// value is a string and may be null. itemId and customFieldIndex are required ints.
        /// </summary>
        public int Insert(int itemId, string value, int customFieldIndex) =>
            InsertRow(itemId, value, customFieldIndex);
    }
}
