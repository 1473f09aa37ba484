/*
 * Stores one text value per card and field index. Values are inserted through an adapter that
 * names CardId, FieldIndex and Value but not RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardCustomFieldValueDataSet : DataSet
    {
        public class CardCustomFieldValueDataTable : TypedTable<DataRow>
        {
            public CardCustomFieldValueDataTable()
                : base("CardCustomFieldValue", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "FieldIndex", typeof(int), "Value", typeof(string))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardCustomFieldValueDataSetTableAdapters
{
    public class CardCustomFieldValueTableAdapter : TableAdapterBase<CardCustomFieldValueDataSet.CardCustomFieldValueDataTable>
    {
        public CardCustomFieldValueTableAdapter() : base("CardId,FieldIndex,Value")
        {
        }

        /// <summary>
        /// One call stores one value, so a card with three custom fields takes three calls, each
        /// with a different fieldIndex.
        /// </summary>
        public int Insert(int cardId, int fieldIndex, string value) => InsertRow(cardId, fieldIndex, value);
    }
}
