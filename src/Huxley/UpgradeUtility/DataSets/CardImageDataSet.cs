/*
 * Shapes card image records: the raw image bytes, an image format string and the owning CardId. An
 * adapter inserts them and omits RecordID from its column list.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardImageDataSet : DataSet
    {
        public class CardImageDataTable : TypedTable<DataRow>
        {
            public CardImageDataTable()
                : base("CardImage", "RecordID", "RecordID", typeof(int), "Image", typeof(byte[]), "ImageFormat", typeof(string), "CardId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardImageDataSetTableAdapters
{
    public class CardImageTableAdapter : TableAdapterBase<CardImageDataSet.CardImageDataTable>
    {
        public CardImageTableAdapter() : base("Image,ImageFormat,CardId")
        {
        }

        /// <summary>
        /// The image is passed as a single byte array, so the whole image is in memory for the
        /// call, with imageFormat passed alongside as text.
        /// </summary>
        public int Insert(byte[] image, string imageFormat, int cardId) => InsertRow(image, imageFormat, cardId);
    }
}
