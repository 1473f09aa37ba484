/*
 * Defines an editable CustomList table whose new rows get negative RecordID values, a row type
 * with read-write list properties, and an adapter that lists the four non-key columns. Rows come
 * from NewCustomListRow and are filled in through the properties.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CustomListDataSet : DataSet
    {
        public class CustomListDataTable : TypedTable<CustomListRow>
        {
            public CustomListDataTable()
                : base("CustomList", "RecordID", "RecordID", typeof(int), "ListName", typeof(string), "ListIndex", typeof(int), "ListType", typeof(int),
                    "IsSystem", typeof(bool))
            {
                // With a seed of -1 and a step of -1, new rows here get RecordID -1, then -2, then
                // -3, and so on, which keeps them apart from any positive RecordID.
                Columns["RecordID"].AutoIncrement = true;
                Columns["RecordID"].AutoIncrementSeed = -1;
                Columns["RecordID"].AutoIncrementStep = -1;
            }

            public CustomListRow NewCustomListRow() => NewTypedRow();
        }

        public class CustomListRow : TypedRow
        {
            internal CustomListRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property reads and writes the column of the same name, so renaming a column
            /// means changing both strings in its property.
            /// </summary>
            public string ListName { get => Get<string>("ListName"); set => Set("ListName", value); }
            public int ListIndex { get => Get<int>("ListIndex"); set => Set("ListIndex", value); }
            public int ListType { get => Get<int>("ListType"); set => Set("ListType", value); }
            public bool IsSystem { get => Get<bool>("IsSystem"); set => Set("IsSystem", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListDataSetTableAdapters
{
    public class CustomListTableAdapter : TableAdapterBase<CustomListDataSet.CustomListDataTable>
    {
        /// <summary>
        /// The listed columns leave out RecordID, the column the table numbers downward from -1.
        /// </summary>
        public CustomListTableAdapter()
            : base("ListName,ListIndex,ListType,IsSystem")
        {
        }
    }
}
