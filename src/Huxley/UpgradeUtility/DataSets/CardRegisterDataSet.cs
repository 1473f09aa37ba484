/*
 * Describes per-card monthly register records, each holding a Year and a Month with decimal
 * Activity and Adjustment amounts. An adapter inserts them without a RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CardRegisterDataSet : DataSet
    {
        public class CardRegisterDataTable : TypedTable<CardRegisterRow>
        {
            public CardRegisterDataTable()
                : base("CardRegister", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "Year", typeof(int), "Month", typeof(int),
                    "Activity", typeof(decimal), "Adjustment", typeof(decimal))
            {
            }
        }

        public class CardRegisterRow : TypedRow
        {
            internal CardRegisterRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CardRegisterDataSetTableAdapters
{
    public class CardRegisterTableAdapter : TableAdapterBase<CardRegisterDataSet.CardRegisterDataTable>
    {
        /// <summary>
        /// The list names the columns after RecordID in table order, the same order in which Insert
        /// hands its arguments to InsertRow.
        /// </summary>
        public CardRegisterTableAdapter()
            : base("CardId,Year,Month,Activity,Adjustment")
        {
        }

        /// <summary>
        /// year and month are plain ints with no range check in this method, so a month of 13 is
        /// passed on as given.
        /// </summary>
        public int Insert(int cardId, int year, int month, decimal activity, decimal adjustment) =>
            InsertRow(cardId, year, month, activity, adjustment);
    }
}
