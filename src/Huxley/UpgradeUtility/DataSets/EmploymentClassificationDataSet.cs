/*
 * Defines the two-column EmploymentClassification table and an adapter that inserts a row whose
 * RecordID is given by the caller.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmploymentClassificationDataSet : DataSet
    {
        public class EmploymentClassificationDataTable : TypedTable<EmploymentClassificationRow>
        {
            public EmploymentClassificationDataTable()
                : base("EmploymentClassification", "RecordID", "RecordID", typeof(int), "Description", typeof(string))
            {
            }
        }

        public class EmploymentClassificationRow : TypedRow
        {
            internal EmploymentClassificationRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmploymentClassificationDataSetTableAdapters
{
    public class EmploymentClassificationTableAdapter : TableAdapterBase<EmploymentClassificationDataSet.EmploymentClassificationDataTable>
    {
        /// <summary>
        /// This adapter has no constructor with a column list, unlike most of the others, and
        /// Insert passes recordID as its first value, so the caller chooses each row's id.
        /// </summary>
        public int Insert(int recordID, string description) =>
            InsertRow(recordID, description);
    }
}
