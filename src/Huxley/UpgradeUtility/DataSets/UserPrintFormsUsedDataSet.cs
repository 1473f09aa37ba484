/*
 * Typed DataSet and table adapter for the UserPrintFormsUsed table. The table declares its columns
 * through TypedTable as name and type pairs, and the adapter inserts rows through TableAdapterBase
 * using a column list that leaves out RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserPrintFormsUsedDataSet : DataSet
    {
        public class UserPrintFormsUsedDataTable : TypedTable<UserPrintFormsUsedRow>
        {
            public UserPrintFormsUsedDataTable()
                : base("UserPrintFormsUsed", "RecordID", "RecordID", typeof(int), "UserId", typeof(int), "ReportType", typeof(short),
                    "ReportIndex", typeof(short), "FormUsed", typeof(short))
            {
            }
        }

        public class UserPrintFormsUsedRow : TypedRow
        {
            internal UserPrintFormsUsedRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserPrintFormsUsedDataSetTableAdapters
{
    public class UserPrintFormsUsedTableAdapter : TableAdapterBase<UserPrintFormsUsedDataSet.UserPrintFormsUsedDataTable>
    {
        public UserPrintFormsUsedTableAdapter()
            : base("UserId,ReportType,ReportIndex,FormUsed")
        {
        }

        public int Insert(int userId, short reportType, short reportIndex, short formUsed) =>
            InsertRow(userId, reportType, reportIndex, formUsed);
    }
}
