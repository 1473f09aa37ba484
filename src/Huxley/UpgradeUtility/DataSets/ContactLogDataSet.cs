/*
 * Defines the ContactLog table and an adapter that inserts log rows with a RecordID the caller
 * chooses. The table is typed over plain DataRow, so there is no row class and no column accessor
 * for it.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ContactLogDataSet : DataSet
    {
        public class ContactLogDataTable : TypedTable<DataRow>
        {
            public ContactLogDataTable()
                : base("ContactLog", "RecordID", "RecordID", typeof(int), "CardId", typeof(int), "Header", typeof(string), "Body", typeof(string),
                    "LogDate", typeof(DateTime), "LogTime", typeof(int), "NextContact", typeof(DateTime))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ContactLogDataSetTableAdapters
{
    public class ContactLogTableAdapter : TableAdapterBase<ContactLogDataSet.ContactLogDataTable>
    {
        /// <summary>
        /// Only nextContact may be null. The date and the time are separate columns, with the time
        /// held as an int.
        /// </summary>
        public int Insert(int recordID, int cardId, string header, string body, DateTime logDate, int logTime, DateTime? nextContact) =>
            InsertRow(recordID, cardId, header, body, logDate, logTime, nextContact);
    }
}
