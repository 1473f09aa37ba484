/*
 * Describes the Memo table: a RecordID, a record type, a parent pointer and parent file, and
 * sixteen string columns. MemoDataTable can look up a row by RecordID. MemoRow exposes string
 * MemoInfo columns by name through Get<string>. MemoTableAdapter inserts a full row, RecordID
 * included, using the base's parameterless constructor.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class MemoDataSet : DataSet
    {
        public class MemoDataTable : TypedTable<MemoRow>
        {
            /// <summary>
            /// The sixteen MemoInfo columns are all typed string. RecordType and ParentFile are
            /// short, and ParentPtr is int, so callers must cast to those widths.
            /// </summary>
            public MemoDataTable()
                : base("Memo", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short), "ParentPtr", typeof(int), "ParentFile", typeof(short),
                    "MemoInfo1", typeof(string), "MemoInfo2", typeof(string), "MemoInfo3", typeof(string), "MemoInfo4", typeof(string),
                    "MemoInfo5", typeof(string), "MemoInfo6", typeof(string), "MemoInfo7", typeof(string), "MemoInfo8", typeof(string),
                    "MemoInfo9", typeof(string), "MemoInfo10", typeof(string), "MemoInfo11", typeof(string), "MemoInfo12", typeof(string),
                    "MemoInfo13", typeof(string), "MemoInfo14", typeof(string), "MemoInfo15", typeof(string), "MemoInfo16", typeof(string))
            {
            }

            /// <summary>
            /// Finds a row by its RecordID value, the column named as the key in the constructor,
            /// and returns it as a MemoRow through FindTypedRow.
            /// </summary>
            public MemoRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class MemoRow : TypedRow
        {
            internal MemoRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each accessor reads one column by its literal name. A name that does not match a
            /// column declared in the constructor would point at a column the table does not have.
            /// </summary>
            public string MemoInfo1 => Get<string>("MemoInfo1");
            public string MemoInfo2 => Get<string>("MemoInfo2");
            public string MemoInfo3 => Get<string>("MemoInfo3");
            public string MemoInfo4 => Get<string>("MemoInfo4");
            public string MemoInfo5 => Get<string>("MemoInfo5");
            public string MemoInfo6 => Get<string>("MemoInfo6");
            public string MemoInfo7 => Get<string>("MemoInfo7");
            public string MemoInfo9 => Get<string>("MemoInfo9");
            public string MemoInfo10 => Get<string>("MemoInfo10");
            public string MemoInfo11 => Get<string>("MemoInfo11");
            public string MemoInfo12 => Get<string>("MemoInfo12");
            public string MemoInfo13 => Get<string>("MemoInfo13");
            public string MemoInfo14 => Get<string>("MemoInfo14");
            public string MemoInfo15 => Get<string>("MemoInfo15");
            public string MemoInfo16 => Get<string>("MemoInfo16");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.MemoDataSetTableAdapters
{
    public class MemoTableAdapter : TableAdapterBase<MemoDataSet.MemoDataTable>
    {
        /// <summary>
        /// Takes twenty values, which match the table's twenty columns in declaration order with
        /// RecordID first. Because the caller supplies recordID, the caller is responsible for
        /// keeping ids unique.
        /// </summary>
        public int Insert(int recordID, short recordType, int parentPtr, short parentFile, string memoInfo1, string memoInfo2, string memoInfo3, string memoInfo4,
            string memoInfo5, string memoInfo6, string memoInfo7, string memoInfo8, string memoInfo9, string memoInfo10, string memoInfo11, string memoInfo12,
            string memoInfo13, string memoInfo14, string memoInfo15, string memoInfo16) =>
            InsertRow(recordID, recordType, parentPtr, parentFile, memoInfo1, memoInfo2, memoInfo3, memoInfo4, memoInfo5, memoInfo6, memoInfo7, memoInfo8,
                memoInfo9, memoInfo10, memoInfo11, memoInfo12, memoInfo13, memoInfo14, memoInfo15, memoInfo16);
    }
}
