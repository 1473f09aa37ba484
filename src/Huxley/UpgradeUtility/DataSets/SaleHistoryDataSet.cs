/*
 * Defines the SaleHistory table as a typed DataTable with a fixed column list, a row type for it,
 * and an adapter that inserts one row per call. The adapter's Insert hands its seventeen arguments
 * to InsertRow in the table's own column order, RecordID first, so the caller supplies the record
 * number itself.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SaleHistoryDataSet : DataSet
    {
        public class SaleHistoryDataTable : TypedTable<SaleHistoryRow>
        {
            /// <summary>
            /// After the table name and RecordID, the arguments alternate column name and CLR type;
            /// DollarSold1 to DollarSold13 are thirteen decimal columns beside RecordType, CardId
            /// and Year.
            /// </summary>
            public SaleHistoryDataTable()
                : base("SaleHistory", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "CardId", typeof(int), "Year", typeof(int),
                    "DollarSold1", typeof(decimal), "DollarSold2", typeof(decimal), "DollarSold3", typeof(decimal), "DollarSold4", typeof(decimal),
                    "DollarSold5", typeof(decimal), "DollarSold6", typeof(decimal), "DollarSold7", typeof(decimal), "DollarSold8", typeof(decimal),
                    "DollarSold9", typeof(decimal), "DollarSold10", typeof(decimal), "DollarSold11", typeof(decimal), "DollarSold12", typeof(decimal),
                    "DollarSold13", typeof(decimal))
            {
            }
        }

        public class SaleHistoryRow : TypedRow
        {
            internal SaleHistoryRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SaleHistoryDataSetTableAdapters
{
    public class SaleHistoryTableAdapter : TableAdapterBase<SaleHistoryDataSet.SaleHistoryDataTable>
    {
        /// <summary>
        /// InsertRow takes the values by position, so the parameter order must follow the table's
        /// column order; cardId is the only nullable parameter, so CardId is the one column that
        /// can be passed as null.
        /// </summary>
        public int Insert(int recordID, short recordType, int? cardId, int year, decimal dollarSold1, decimal dollarSold2, decimal dollarSold3,
            decimal dollarSold4, decimal dollarSold5, decimal dollarSold6, decimal dollarSold7, decimal dollarSold8, decimal dollarSold9,
            decimal dollarSold10, decimal dollarSold11, decimal dollarSold12, decimal dollarSold13) =>
            InsertRow(recordID, recordType, cardId, year, dollarSold1, dollarSold2, dollarSold3, dollarSold4, dollarSold5, dollarSold6, dollarSold7,
                dollarSold8, dollarSold9, dollarSold10, dollarSold11, dollarSold12, dollarSold13);
    }
}
