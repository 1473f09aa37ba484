/*
 * Maps the Tag table of RecordID and Label, with a read-write Label accessor on its row.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TagDataSet : DataSet
    {
        public class TagDataTable : TypedTable<TagRow>
        {
            public TagDataTable()
                : base("Tag", "RecordID", "RecordID", typeof(int), "Label", typeof(string))
            {
            }
        }

        public class TagRow : TypedRow
        {
            internal TagRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The setter writes straight into the row's Label column through the base Set.
            /// </summary>
            public string Label { get => Get<string>("Label"); set => Set("Label", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TagDataSetTableAdapters
{
    public class TagTableAdapter : TableAdapterBase<TagDataSet.TagDataTable>
    {
        /// <summary>
        /// Only Label is listed as an insert column, and this adapter declares no Insert of its
        /// own.
        /// </summary>
        public TagTableAdapter()
            : base("Label")
        {
        }
    }
}
