/*
 * Declares the ActivityTransaction table, which holds only a RecordID and a Date, and inserts a
 * row by supplying the date alone.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivityTransactionDataSet : DataSet
    {
        public class ActivityTransactionDataTable : TypedTable<ActivityTransactionRow>
        {
            public ActivityTransactionDataTable()
                : base("ActivityTransaction", "RecordID", "RecordID", typeof(int), "Date", typeof(DateTime))
            {
            }
        }

        public class ActivityTransactionRow : TypedRow
        {
            internal ActivityTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityTransactionDataSetTableAdapters
{
    public class ActivityTransactionTableAdapter : TableAdapterBase<ActivityTransactionDataSet.ActivityTransactionDataTable>
    {
        /// <summary>
        /// The column list is just Date, so this adapter never sets RecordID, and Insert passes a
        /// single value to InsertRow.
        /// </summary>
        public ActivityTransactionTableAdapter()
            : base("Date")
        {
        }

        public int Insert(DateTime date) =>
            InsertRow(date);
    }
}
