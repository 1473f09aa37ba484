/*
 * Holds one balance-and-history record per card. Each record has current balances and historical
 * highs in local and foreign amounts, a paid-invoice count, the last transaction and payment
 * dates, and a days-till-paid count. Rows are keyed by CardId rather than by a RecordID, and the
 * adapter inserts them with that key supplied by the caller.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardBalanceAndHistoryDataSet : DataSet
    {
        public class CardBalanceAndHistoryDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// The second base argument is CardId, the same name as the first column, where most
            /// other tables in these files put RecordID.
            /// </summary>
            public CardBalanceAndHistoryDataTable()
                : base("CardBalanceAndHistory", "CardId", "CardId", typeof(int), "CurrentBalance", typeof(decimal), "CurrentBalanceForeign", typeof(decimal),
                    "HistoryHighestTransactionAmount", typeof(decimal), "HistoryHighestTransactionAmountForeign", typeof(decimal),
                    "HistoryHighestBalance", typeof(decimal), "HistoryHighestBalanceForeign", typeof(decimal), "HistoryPaidInvoices", typeof(int),
                    "HistoryLastTransaction", typeof(DateTime), "HistoryLastPayment", typeof(DateTime), "HistoryDaysTillPaid", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardBalanceAndHistoryDataSetTableAdapters
{
    public class CardBalanceAndHistoryTableAdapter : TableAdapterBase<CardBalanceAndHistoryDataSet.CardBalanceAndHistoryDataTable>
    {
        /// <summary>
        /// The arguments follow the table's column order exactly. The two DateTime? parameters let
        /// a card with no last transaction or last payment date be inserted, while every amount and
        /// count must be given.
        /// </summary>
        public int Insert(int cardId, decimal currentBalance, decimal currentBalanceForeign, decimal historyHighestTransactionAmount,
            decimal historyHighestTransactionAmountForeign, decimal historyHighestBalance, decimal historyHighestBalanceForeign, int historyPaidInvoices,
            DateTime? historyLastTransaction, DateTime? historyLastPayment, int historyDaysTillPaid) =>
            InsertRow(cardId, currentBalance, currentBalanceForeign, historyHighestTransactionAmount, historyHighestTransactionAmountForeign,
                historyHighestBalance, historyHighestBalanceForeign, historyPaidInvoices, historyLastTransaction, historyLastPayment, historyDaysTillPaid);
    }
}
