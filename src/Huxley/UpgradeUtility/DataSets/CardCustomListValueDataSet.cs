/*
 * Links cards to custom list values, one row per pairing with its own RecordID. Each link is
 * inserted through an adapter whose column list omits RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardCustomListValueDataSet : DataSet
    {
        public class CardCustomListValueDataTable : TypedTable<DataRow>
        {
            public CardCustomListValueDataTable()
                : base("CardCustomListValue", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "CustomListValueId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardCustomListValueDataSetTableAdapters
{
    public class CardCustomListValueTableAdapter : TableAdapterBase<CardCustomListValueDataSet.CardCustomListValueDataTable>
    {
        public CardCustomListValueTableAdapter() : base("CardId,CustomListValueId")
        {
        }

        /// <summary>
        /// Each call adds one link, so a card linked to two list values takes two calls with the
        /// same cardId.
        /// </summary>
        public int Insert(int cardId, int customListValueId) => InsertRow(cardId, customListValueId);
    }
}
