/*
 * Declares the journal transaction table, with RecordID as identity. Each row carries a journal
 * type, description, dates, currency fields, status, event and user details, audit fields, an
 * optional reversal id and a RowIntegrity byte array. Rows can be created with
 * NewJournalTransactionRow, filled through setters and added with AddJournalTransactionRow.
 * RecordID is the only column a row reads back. The adapter takes its columns from
 * AutoInsertColumns.Of and inserts through InsertIdentity rather than InsertRow.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JournalTransactionDataSet : DataSet
    {
        public class JournalTransactionDataTable : TypedTable<JournalTransactionRow>
        {
            /// <summary>
            /// The table has seventeen columns: RecordID, then the sixteen values Insert takes,
            /// ending with the reversal id and RowIntegrity. SessionId is a Guid and RowIntegrity
            /// is a byte array.
            /// </summary>
            public JournalTransactionDataTable()
                : base("JournalTransaction", "RecordID", "RecordID", typeof(int), "JournalType", typeof(int), "Description", typeof(string),
                    "Is13Period", typeof(bool), "DateOccurred", typeof(DateTime), "BusinessEventId", typeof(int), "DatePosted", typeof(DateTime),
                    "ForeignCurrencyId", typeof(int), "ForeignCurrencyCode", typeof(string), "Status", typeof(int),
                    "EventIdentifier", typeof(string), "UserId", typeof(int), "SessionId", typeof(Guid), "AuditDateOccurred", typeof(DateTime),
                    "AuditOperationType", typeof(int), "ReversalJournalTransactionId", typeof(int), "RowIntegrity", typeof(byte[]))
            {
                // RecordID is marked identity, and the adapter below inserts through
                // InsertIdentity.
                Identity("RecordID");
            }

            public JournalTransactionRow NewJournalTransactionRow() => NewTypedRow();

            /// <summary>
            /// Rows.Add rejects a row that already belongs to another table, so add rows created by
            /// NewJournalTransactionRow on this table.
            /// </summary>
            public void AddJournalTransactionRow(JournalTransactionRow row) => Rows.Add(row);
        }

        public class JournalTransactionRow : TypedRow
        {
            internal JournalTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// RecordID has only a getter. Every other property here only sets, by literal column
            /// name, and ReversalJournalTransactionId has no property on the row.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public int JournalType { set => Set("JournalType", value); }
            public string Description { set => Set("Description", value); }
            public bool Is13Period { set => Set("Is13Period", value); }
            public DateTime DateOccurred { set => Set("DateOccurred", value); }
            public int BusinessEventId { set => Set("BusinessEventId", value); }
            public DateTime DatePosted { set => Set("DatePosted", value); }
            public int ForeignCurrencyId { set => Set("ForeignCurrencyId", value); }
            public string ForeignCurrencyCode { set => Set("ForeignCurrencyCode", value); }
            public int Status { set => Set("Status", value); }
            public string EventIdentifier { set => Set("EventIdentifier", value); }
            public int UserId { set => Set("UserId", value); }
            public Guid SessionId { set => Set("SessionId", value); }
            public DateTime AuditDateOccurred { set => Set("AuditDateOccurred", value); }
            public int AuditOperationType { set => Set("AuditOperationType", value); }
            public byte[] RowIntegrity { set => Set("RowIntegrity", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JournalTransactionDataSetTableAdapters
{
    public class JournalTransactionTableAdapter : TableAdapterBase<JournalTransactionDataSet.JournalTransactionDataTable>
    {
        /// <summary>
        /// Insert's sixteen arguments follow the table's column order after RecordID. dateOccurred,
        /// businessEventId, datePosted, foreignCurrencyId and reversalJournalTransactionId may be
        /// null. userId, sessionId, auditDateOccurred, auditOperationType and status are required.
        /// </summary>
        public JournalTransactionTableAdapter()
            : base(AutoInsertColumns.Of<JournalTransactionDataSet.JournalTransactionDataTable>())
        {
        }

        /// <summary>Inserts a journal transaction and returns its new RecordID.</summary>
        public int Insert(int journalType, string description, bool is13Period, DateTime? dateOccurred, int? businessEventId, DateTime? datePosted,
            int? foreignCurrencyId, string foreignCurrencyCode, int status, string eventIdentifier, int userId, Guid sessionId,
            DateTime auditDateOccurred, int auditOperationType, int? reversalJournalTransactionId, byte[] rowIntegrity) =>
            InsertIdentity(journalType, description, is13Period, dateOccurred, businessEventId, datePosted, foreignCurrencyId, foreignCurrencyCode,
                status, eventIdentifier, userId, sessionId, auditDateOccurred, auditOperationType, reversalJournalTransactionId, rowIntegrity);
    }
}
