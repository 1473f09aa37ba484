/*
 * Describes CardAddress records and an adapter that inserts them. Each record pairs a CardId and
 * an AddressIndex with an AddressId under its own RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardAddressDataSet : DataSet
    {
        public class CardAddressDataTable : TypedTable<DataRow>
        {
            public CardAddressDataTable()
                : base("CardAddress", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "AddressIndex", typeof(int), "AddressId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardAddressDataSetTableAdapters
{
    public class CardAddressTableAdapter : TableAdapterBase<CardAddressDataSet.CardAddressDataTable>
    {
        /// <summary>
        /// No column list is given to the base here, so the caller supplies recordID as the first
        /// value, followed by the rest in table column order.
        /// </summary>
        public int Insert(int recordID, int cardId, int addressIndex, int addressId) => InsertRow(recordID, cardId, addressIndex, addressId);
    }
}
