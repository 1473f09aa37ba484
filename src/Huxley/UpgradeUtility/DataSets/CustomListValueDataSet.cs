/*
 * Defines the CustomListValue table, holding a RecordID, a ListType and a Description, and an
 * adapter that inserts such rows with a caller-chosen RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CustomListValueDataSet : DataSet
    {
        public class CustomListValueDataTable : TypedTable<CustomListValueRow>
        {
            public CustomListValueDataTable()
                : base("CustomListValue", "RecordID", "RecordID", typeof(int), "ListType", typeof(int), "Description", typeof(string))
            {
            }
        }

        public class CustomListValueRow : TypedRow
        {
            internal CustomListValueRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListValueDataSetTableAdapters
{
    public class CustomListValueTableAdapter : TableAdapterBase<CustomListValueDataSet.CustomListValueDataTable>
    {
        /// <summary>
        /// All three arguments are required and go to InsertRow in table order: recordID, then
        /// listType, then description.
        /// </summary>
        public int Insert(int recordID, int listType, string description) =>
            InsertRow(recordID, listType, description);
    }
}
