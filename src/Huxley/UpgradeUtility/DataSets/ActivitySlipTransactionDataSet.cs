/*
 * Declares the ActivitySlipTransaction table, which holds a card id, a date and notes per
 * RecordID. Rows are inserted without a RecordID from the caller: the adapter's column list names
 * only CardId, Date and Notes, and Insert hands those three values to InsertIdentity in that
 * order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivitySlipTransactionDataSet : DataSet
    {
        public class ActivitySlipTransactionDataTable : TypedTable<ActivitySlipTransactionRow>
        {
            public ActivitySlipTransactionDataTable()
                : base("ActivitySlipTransaction", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "Date", typeof(DateTime),
                    "Notes", typeof(string))
            {
            }
        }

        public class ActivitySlipTransactionRow : TypedRow
        {
            internal ActivitySlipTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipTransactionDataSetTableAdapters
{
    public class ActivitySlipTransactionTableAdapter : TableAdapterBase<ActivitySlipTransactionDataSet.ActivitySlipTransactionDataTable>
    {
        /// <summary>
        /// RecordID is left out of this comma-separated list, so inserts never set it. The list
        /// order also fixes the order of InsertIdentity's arguments.
        /// </summary>
        public ActivitySlipTransactionTableAdapter()
            : base("CardId,Date,Notes")
        {
        }

        public int Insert(int cardId, DateTime date, string notes) =>
            InsertIdentity(cardId, date, notes);
    }
}
