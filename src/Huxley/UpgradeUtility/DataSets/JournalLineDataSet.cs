/*
 * Describes journal lines, each holding a journal transaction id, a description, an account, an
 * amount and a foreign amount, a credit flag, an optional job and reconciliation fields. Rows can
 * be built in memory with NewJournalLineRow, filled through the row's setters and added with
 * AddJournalLineRow. Alternatively they can be written through the adapter, whose columns come
 * from AutoInsertColumns.Of.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class JournalLineDataSet : DataSet
    {
        public class JournalLineDataTable : TypedTable<JournalLineRow>
        {
            public JournalLineDataTable()
                : base("JournalLine", "RecordID", "RecordID", typeof(int), "JournalTransactionRecordId", typeof(int), "Description", typeof(string),
                    "AccountRecordId", typeof(int), "Amount", typeof(decimal), "AmountForeign", typeof(decimal), "IsCredit", typeof(bool),
                    "JobId", typeof(int), "Cleared", typeof(bool), "ReconciledDate", typeof(DateTime))
            {
                // RecordID is marked identity, while the adapter below inserts through InsertRow.
                Identity("RecordID");
            }

            public JournalLineRow NewJournalLineRow() => NewTypedRow();

            /// <summary>
            /// Passes the row to Rows.Add, which rejects a row that already belongs to another
            /// table. Add rows created on this same table.
            /// </summary>
            public void AddJournalLineRow(JournalLineRow row) => Rows.Add(row);
        }

        public class JournalLineRow : TypedRow
        {
            internal JournalLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Every property except Amount is write-only. Column names are string literals, so
            /// renaming a property does not change the column it writes.
            /// </summary>
            public int JournalTransactionRecordId { set => Set("JournalTransactionRecordId", value); }
            public string Description { set => Set("Description", value); }
            public int AccountRecordId { set => Set("AccountRecordId", value); }
            public decimal Amount { get => Get<decimal>("Amount"); set => Set("Amount", value); }
            public decimal AmountForeign { set => Set("AmountForeign", value); }
            public bool IsCredit { set => Set("IsCredit", value); }
            public int JobId { set => Set("JobId", value); }
            public bool Cleared { set => Set("Cleared", value); }
            public DateTime ReconciledDate { set => Set("ReconciledDate", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.JournalLineDataSetTableAdapters
{
    public class JournalLineTableAdapter : TableAdapterBase<JournalLineDataSet.JournalLineDataTable>
    {
        public JournalLineTableAdapter()
            : base(AutoInsertColumns.Of<JournalLineDataSet.JournalLineDataTable>())
        {
        }

        /// <summary>
        /// Account id, job id and reconciled date may be null. The amounts, the credit flag and the
        /// cleared flag are required.
        /// </summary>
        public int Insert(int journalTransactionRecordId, string description, int? accountRecordId, decimal amount, decimal amountForeign,
            bool isCredit, int? jobId, bool cleared, DateTime? reconciledDate) =>
            InsertRow(journalTransactionRecordId, description, accountRecordId, amount, amountForeign, isCredit, jobId, cleared, reconciledDate);
    }
}
