/*
 * Declares the AlphaFile table and writes its rows with a RecordID chosen by the caller. Each row
 * carries a RecordType, a ParentPtr and ParentFile pair, and twenty-six numbered text slots,
 * AlphaInfo01 to AlphaInfo26. AlphaFileDataTable adds lookup by RecordID, and AlphaFileRow exposes
 * numbered string getters that read slots by column name. AlphaFileTableAdapter.Insert passes
 * every column by position in declared order, so the table constructor, the getters and the Insert
 * signature must agree on the same names and sequence.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AlphaFileDataSet : DataSet
    {
        public class AlphaFileDataTable : TypedTable<AlphaFileRow>
        {
            /// <summary>
            /// ParentPtr is int and ParentFile is short, and all slots are strings declared in
            /// numeric order. Counting RecordID as column 0, AlphaInfo01 sits at index 4 and
            /// AlphaInfo26 at index 29, so slot n is column n plus 3.
            /// </summary>
            public AlphaFileDataTable()
                : base("AlphaFile", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "ParentPtr", typeof(int), "ParentFile", typeof(short),
                    "AlphaInfo01", typeof(string), "AlphaInfo02", typeof(string), "AlphaInfo03", typeof(string), "AlphaInfo04", typeof(string),
                    "AlphaInfo05", typeof(string), "AlphaInfo06", typeof(string), "AlphaInfo07", typeof(string), "AlphaInfo08", typeof(string),
                    "AlphaInfo09", typeof(string), "AlphaInfo10", typeof(string), "AlphaInfo11", typeof(string), "AlphaInfo12", typeof(string),
                    "AlphaInfo13", typeof(string), "AlphaInfo14", typeof(string), "AlphaInfo15", typeof(string), "AlphaInfo16", typeof(string),
                    "AlphaInfo17", typeof(string), "AlphaInfo18", typeof(string), "AlphaInfo19", typeof(string), "AlphaInfo20", typeof(string),
                    "AlphaInfo21", typeof(string), "AlphaInfo22", typeof(string), "AlphaInfo23", typeof(string), "AlphaInfo24", typeof(string),
                    "AlphaInfo25", typeof(string), "AlphaInfo26", typeof(string))
            {
            }

            /// <summary>
            /// Looks a row up by its RecordID value through FindTypedRow.
            /// </summary>
            public AlphaFileRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class AlphaFileRow : TypedRow
        {
            internal AlphaFileRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter reads its slot by literal column name, so the string must match the name
            /// declared in the constructor exactly, including the two-digit number such as 01
            /// rather than 1.
            /// </summary>
            public string AlphaInfo01 => Get<string>("AlphaInfo01");
            public string AlphaInfo02 => Get<string>("AlphaInfo02");
            public string AlphaInfo03 => Get<string>("AlphaInfo03");
            public string AlphaInfo04 => Get<string>("AlphaInfo04");
            public string AlphaInfo05 => Get<string>("AlphaInfo05");
            public string AlphaInfo06 => Get<string>("AlphaInfo06");
            public string AlphaInfo07 => Get<string>("AlphaInfo07");
            public string AlphaInfo08 => Get<string>("AlphaInfo08");
            public string AlphaInfo09 => Get<string>("AlphaInfo09");
            public string AlphaInfo10 => Get<string>("AlphaInfo10");
            public string AlphaInfo11 => Get<string>("AlphaInfo11");
            public string AlphaInfo12 => Get<string>("AlphaInfo12");
            public string AlphaInfo13 => Get<string>("AlphaInfo13");
            public string AlphaInfo14 => Get<string>("AlphaInfo14");
            public string AlphaInfo15 => Get<string>("AlphaInfo15");
            public string AlphaInfo16 => Get<string>("AlphaInfo16");
            public string AlphaInfo17 => Get<string>("AlphaInfo17");
            public string AlphaInfo18 => Get<string>("AlphaInfo18");
            public string AlphaInfo19 => Get<string>("AlphaInfo19");
            public string AlphaInfo20 => Get<string>("AlphaInfo20");
            public string AlphaInfo21 => Get<string>("AlphaInfo21");
            public string AlphaInfo22 => Get<string>("AlphaInfo22");
            public string AlphaInfo23 => Get<string>("AlphaInfo23");
            public string AlphaInfo24 => Get<string>("AlphaInfo24");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters
{
    public class AlphaFileTableAdapter : TableAdapterBase<AlphaFileDataSet.AlphaFileDataTable>
    {
        /// <summary>
        /// Arguments run RecordID, RecordType, ParentPtr, ParentFile, then the twenty-six slots in
        /// order. Nothing in the types would catch a slot passed out of place, since every slot is
        /// a string, so the call order must follow the parameter order exactly.
        /// </summary>
        public int Insert(int recordID, short recordType, int parentPtr, short parentFile, string alphaInfo01, string alphaInfo02, string alphaInfo03,
            string alphaInfo04, string alphaInfo05, string alphaInfo06, string alphaInfo07, string alphaInfo08, string alphaInfo09, string alphaInfo10,
            string alphaInfo11, string alphaInfo12, string alphaInfo13, string alphaInfo14, string alphaInfo15, string alphaInfo16, string alphaInfo17,
            string alphaInfo18, string alphaInfo19, string alphaInfo20, string alphaInfo21, string alphaInfo22, string alphaInfo23, string alphaInfo24,
            string alphaInfo25, string alphaInfo26) =>
            InsertRow(recordID, recordType, parentPtr, parentFile, alphaInfo01, alphaInfo02, alphaInfo03, alphaInfo04, alphaInfo05, alphaInfo06, alphaInfo07,
                alphaInfo08, alphaInfo09, alphaInfo10, alphaInfo11, alphaInfo12, alphaInfo13, alphaInfo14, alphaInfo15, alphaInfo16, alphaInfo17, alphaInfo18,
                alphaInfo19, alphaInfo20, alphaInfo21, alphaInfo22, alphaInfo23, alphaInfo24, alphaInfo25, alphaInfo26);
    }
}
