/*
 * Holds comment records made of just a RecordID and a Description. They are inserted through an
 * adapter that takes both values from the caller.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CommentDataSet : DataSet
    {
        public class CommentDataTable : TypedTable<CommentRow>
        {
            public CommentDataTable()
                : base("Comment", "RecordID", "RecordID", typeof(int), "Description", typeof(string))
            {
            }
        }

        public class CommentRow : TypedRow
        {
            internal CommentRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CommentDataSetTableAdapters
{
    public class CommentTableAdapter : TableAdapterBase<CommentDataSet.CommentDataTable>
    {
        /// <summary>
        /// The arguments go to InsertRow in table order, RecordID first. The string parameter
        /// accepts a null description.
        /// </summary>
        public int Insert(int recordID, string description) =>
            InsertRow(recordID, description);
    }
}
