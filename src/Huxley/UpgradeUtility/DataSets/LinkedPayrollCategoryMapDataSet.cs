/*
 * Declares the LinkedPayrollCategoryMap table, which pairs a parent payroll category id with a
 * linked hourly-wages category id under a RecordID. Its adapter writes only those two ids, in the
 * order that Insert passes them.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class LinkedPayrollCategoryMapDataSet : DataSet
    {
        /// <summary>
        /// Uses plain DataRow as its row type, so there is no typed row class and no named
        /// accessors for this table.
        /// </summary>
        public class LinkedPayrollCategoryMapDataTable : TypedTable<DataRow>
        {
            public LinkedPayrollCategoryMapDataTable()
                : base("LinkedPayrollCategoryMap", "RecordID", "RecordID", typeof(int), "ParentPayrollCategoryId", typeof(int),
                    "LinkedHourlyWagesPayrollCategoryId", typeof(int))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.LinkedPayrollCategoryMapDataSetTableAdapters
{
    public class LinkedPayrollCategoryMapTableAdapter : TableAdapterBase<LinkedPayrollCategoryMapDataSet.LinkedPayrollCategoryMapDataTable>
    {
        /// <summary>
        /// RecordID is left out of this list, so Insert never supplies it.
        /// </summary>
        public LinkedPayrollCategoryMapTableAdapter() : base("ParentPayrollCategoryId,LinkedHourlyWagesPayrollCategoryId")
        {
        }

        public int Insert(int parentPayrollCategoryId, int linkedHourlyWagesPayrollCategoryId) =>
            InsertRow(parentPayrollCategoryId, linkedHourlyWagesPayrollCategoryId);
    }
}
