/*
 * Maps cards to tags, one row per CardId and TagId pair. Each pair is inserted through an adapter
 * that names only those two columns.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardTagMappingDataSet : DataSet
    {
        public class CardTagMappingDataTable : TypedTable<DataRow>
        {
            public CardTagMappingDataTable()
                : base("CardTagMapping", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "TagId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardTagMappingDataSetTableAdapters
{
    public class CardTagMappingTableAdapter : TableAdapterBase<CardTagMappingDataSet.CardTagMappingDataTable>
    {
        public CardTagMappingTableAdapter() : base("CardId,TagId")
        {
        }

        /// <summary>
        /// Tagging one card with three tags takes three calls with the same cardId. This method
        /// does no duplicate check on the pair.
        /// </summary>
        public int Insert(int cardId, int tagId) => InsertRow(cardId, tagId);
    }
}
