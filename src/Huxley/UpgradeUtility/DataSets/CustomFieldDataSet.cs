/*
 * Defines an editable CustomField table whose new rows get negative RecordID values, a row type
 * with read-write field properties, and an adapter that lists the four non-key columns. Rows come
 * from NewCustomFieldRow and are filled in through the properties.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CustomFieldDataSet : DataSet
    {
        public class CustomFieldDataTable : TypedTable<CustomFieldRow>
        {
            public CustomFieldDataTable()
                : base("CustomField", "RecordID", "RecordID", typeof(int), "FieldName", typeof(string), "FieldIndex", typeof(int), "FieldType", typeof(int),
                    "IsSystem", typeof(bool))
            {
                // With a seed of -1 and a step of -1, rows added here are numbered -1, -2, -3 and
                // so on, so these keys can never equal a positive RecordID. All three settings act
                // on the same RecordID column.
                Columns["RecordID"].AutoIncrement = true;
                Columns["RecordID"].AutoIncrementSeed = -1;
                Columns["RecordID"].AutoIncrementStep = -1;
            }

            public CustomFieldRow NewCustomFieldRow() => NewTypedRow();
        }

        public class CustomFieldRow : TypedRow
        {
            internal CustomFieldRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property reads and writes the column of the same name, so renaming a column
            /// means changing both strings in its property.
            /// </summary>
            public string FieldName { get => Get<string>("FieldName"); set => Set("FieldName", value); }
            public int FieldIndex { get => Get<int>("FieldIndex"); set => Set("FieldIndex", value); }
            public int FieldType { get => Get<int>("FieldType"); set => Set("FieldType", value); }
            public bool IsSystem { get => Get<bool>("IsSystem"); set => Set("IsSystem", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomFieldDataSetTableAdapters
{
    public class CustomFieldTableAdapter : TableAdapterBase<CustomFieldDataSet.CustomFieldDataTable>
    {
        /// <summary>
        /// RecordID is not in the list, and it is the column that the table fills with negative
        /// numbers.
        /// </summary>
        public CustomFieldTableAdapter()
            : base("FieldName,FieldIndex,FieldType,IsSystem")
        {
        }
    }
}
