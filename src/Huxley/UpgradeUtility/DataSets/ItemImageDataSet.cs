/*
 * Holds item images as raw bytes together with a format string and an item id. The adapter's
 * Insert writes those three columns, with RecordID excluded.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ItemImageDataSet : DataSet
    {
        public class ItemImageDataTable : TypedTable<ItemImageRow>
        {
            public ItemImageDataTable()
                : base("ItemImage", "RecordID", "RecordID", typeof(int), "Image", typeof(byte[]), "ImageFormat", typeof(string),
                    "ItemId", typeof(int))
            {
            }
        }

        public class ItemImageRow : TypedRow
        {
            internal ItemImageRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemImageDataSetTableAdapters
{
    public class ItemImageTableAdapter : TableAdapterBase<ItemImageDataSet.ItemImageDataTable>
    {
        public ItemImageTableAdapter()
            : base("Image,ImageFormat,ItemId")
        {
        }

        /// <summary>
        /// Image comes first and ItemId last, matching the adapter's column list. image and
        /// imageFormat may be passed as null.
        /// </summary>
        public int Insert(byte[] image, string imageFormat, int itemId) =>
            InsertRow(image, imageFormat, itemId);
    }
}
