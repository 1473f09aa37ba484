/*
 * Maps the TaxTransaction table and inserts transactions one at a time, handing back the RecordID
 * the database assigned. The insert columns come from AutoInsertColumns.Of for this table, and
 * InsertNewRow's three values fill them in order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxTransactionAutoInsertDataSet : DataSet
    {
        public class TaxTransactionDataTable : TypedTable<TaxTransactionRow>
        {
            public TaxTransactionDataTable()
                : base("TaxTransaction", "RecordID", "RecordID", typeof(int), "Date", typeof(DateTime), "TaxCodeId", typeof(int),
                    "IsTaxCollected", typeof(bool))
            {
                Identity("RecordID");
            }
        }

        public class TaxTransactionRow : TypedRow
        {
            internal TaxTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }

        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTransactionAutoInsertDataSetTableAdapters
{
    public class TaxTransactionTableAdapter : TableAdapterBase<TaxTransactionAutoInsertDataSet.TaxTransactionDataTable>
    {
        public TaxTransactionTableAdapter()
            : base(AutoInsertColumns.Of<TaxTransactionAutoInsertDataSet.TaxTransactionDataTable>())
        {
        }

        /// <summary>Inserts a tax transaction and returns its new RecordID.</summary>
        public int InsertNewRow(DateTime date, int taxCodeId, bool isTaxCollected) => InsertIdentity(date, taxCodeId, isTaxCollected);
    }
}
