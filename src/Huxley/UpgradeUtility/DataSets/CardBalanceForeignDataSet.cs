/*
 * Shapes per-card foreign-currency balance records: an opening balance, current foreign and local
 * balances, and a currency record reference. An adapter inserts them, leaving RecordID out of its
 * column list.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardBalanceForeignDataSet : DataSet
    {
        public class CardBalanceForeignDataTable : TypedTable<DataRow>
        {
            public CardBalanceForeignDataTable()
                : base("CardBalanceForeign", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "OpeningBalance", typeof(decimal),
                    "CurrentBalanceForeign", typeof(decimal), "CurrencyRecordId", typeof(int), "CurrentBalance", typeof(decimal))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardBalanceForeignDataSetTableAdapters
{
    public class CardBalanceForeignTableAdapter : TableAdapterBase<CardBalanceForeignDataSet.CardBalanceForeignDataTable>
    {
        /// <summary>
        /// The names follow the table's columns after RecordID, in the same order as the values
        /// Insert passes below.
        /// </summary>
        public CardBalanceForeignTableAdapter() : base("CardId,OpeningBalance,CurrentBalanceForeign,CurrencyRecordId,CurrentBalance")
        {
        }

        /// <summary>
        /// currencyRecordId is the only nullable argument, so a balance can be stored with no
        /// currency reference while all three amounts are required.
        /// </summary>
        public int Insert(int cardId, decimal openingBalance, decimal currentBalanceForeign, int? currencyRecordId, decimal currentBalance) =>
            InsertRow(cardId, openingBalance, currentBalanceForeign, currencyRecordId, currentBalance);
    }
}
