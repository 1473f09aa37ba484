/*
 * Describes categories, each with a description, notes, a code and an inactive flag, and an
 * adapter that inserts them under the caller's RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CategoryDataSet : DataSet
    {
        public class CategoryDataTable : TypedTable<CategoryRow>
        {
            public CategoryDataTable()
                : base("Category", "RecordID", "RecordID", typeof(int), "Description", typeof(string), "Notes", typeof(string), "Code", typeof(string),
                    "IsInactive", typeof(bool))
            {
            }
        }

        public class CategoryRow : TypedRow
        {
            internal CategoryRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CategoryDataSetTableAdapters
{
    public class CategoryTableAdapter : TableAdapterBase<CategoryDataSet.CategoryDataTable>
    {
        /// <summary>
        /// No column list is passed to the base, so recordID comes first and the rest follow the
        /// table's column order. isInactive is the only non-string value after recordID.
        /// </summary>
        public int Insert(int recordID, string description, string notes, string code, bool isInactive) =>
            InsertRow(recordID, description, notes, code, isInactive);
    }
}
