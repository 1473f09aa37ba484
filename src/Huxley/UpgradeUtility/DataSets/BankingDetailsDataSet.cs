/*
 * Declares the BankingDetails table, with seven numbered text columns Detail1 to Detail7 beside
 * RecordID, and inserts rows through an adapter that leaves RecordID out.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BankingDetailsDataSet : DataSet
    {
        public class BankingDetailsDataTable : TypedTable<BankingDetailsRow>
        {
            public BankingDetailsDataTable()
                : base("BankingDetails", "RecordID", "RecordID", typeof(int), "Detail1", typeof(string), "Detail2", typeof(string), "Detail3", typeof(string),
                    "Detail4", typeof(string), "Detail5", typeof(string), "Detail6", typeof(string), "Detail7", typeof(string))
            {
            }
        }

        public class BankingDetailsRow : TypedRow
        {
            internal BankingDetailsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BankingDetailsDataSetTableAdapters
{
    public class BankingDetailsTableAdapter : TableAdapterBase<BankingDetailsDataSet.BankingDetailsDataTable>
    {
        /// <summary>
        /// Lists Detail1 to Detail7 in numeric order, the same order as InsertNewRow's parameters,
        /// which go to InsertIdentity by position.
        /// </summary>
        public BankingDetailsTableAdapter()
            : base("Detail1,Detail2,Detail3,Detail4,Detail5,Detail6,Detail7")
        {
        }

        /// <summary>
        /// All seven values are strings. RecordID is not a parameter, so the caller does not choose
        /// the new row's key.
        /// </summary>
        public int InsertNewRow(string detail1, string detail2, string detail3, string detail4, string detail5, string detail6, string detail7) =>
            InsertIdentity(detail1, detail2, detail3, detail4, detail5, detail6, detail7);
    }
}
