/*
 * Describes the SaleAndPurchaseText table as a typed table of twelve columns keyed on RecordID.
 * Its row type reads three of the text columns, and its adapter inserts rows with every column,
 * RecordID included, supplied by the caller.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SalesAndPurchasesTextDataSet : DataSet
    {
        public class SaleAndPurchaseTextDataTable : TypedTable<SaleAndPurchaseTextRow>
        {
            /// <summary>
            /// After the table name come the key column list and then alternating column names and
            /// types; the pairs are listed in the same order as the adapter's Insert parameters.
            /// </summary>
            public SaleAndPurchaseTextDataTable()
                : base("SaleAndPurchaseText", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short),
                    "ParentSaleAndPurchaseId", typeof(int), "ParentRecordId", typeof(int), "Flags", typeof(int), "Status", typeof(int),
                    "AlphaInfo1", typeof(string), "AlphaInfo2", typeof(string), "AlphaInfo3", typeof(string), "AlphaInfo4", typeof(string),
                    "AlphaInfo5", typeof(string), "AlphaInfo6", typeof(string))
            {
            }

            /// <summary>
            /// Looks a row up by its RecordID value through the base FindTypedRow; RecordID is the
            /// key named in the constructor.
            /// </summary>
            public SaleAndPurchaseTextRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class SaleAndPurchaseTextRow : TypedRow
        {
            internal SaleAndPurchaseTextRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Only AlphaInfo1 to AlphaInfo3 have typed accessors here; nameof makes each column
            /// name match its property name.
            /// </summary>
            public string AlphaInfo1 => Get<string>(nameof(AlphaInfo1));
            public string AlphaInfo2 => Get<string>(nameof(AlphaInfo2));
            public string AlphaInfo3 => Get<string>(nameof(AlphaInfo3));
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesTextDataSetTableAdapters
{
    public class SaleAndPurchaseTextTableAdapter : TableAdapterBase<SalesAndPurchasesTextDataSet.SaleAndPurchaseTextDataTable>
    {
        /// <summary>
        /// This adapter passes no column list to its base, so recordID is an ordinary
        /// caller-supplied value; the two nullable parent ids allow a row with no parent.
        /// </summary>
        public int Insert(int recordID, short recordType, int? parentSaleAndPurchaseId, int? parentRecordId, int flags, int status, string alphaInfo1,
            string alphaInfo2, string alphaInfo3, string alphaInfo4, string alphaInfo5, string alphaInfo6) =>
            InsertRow(recordID, recordType, parentSaleAndPurchaseId, parentRecordId, flags, status, alphaInfo1, alphaInfo2, alphaInfo3, alphaInfo4,
                alphaInfo5, alphaInfo6);
    }
}
