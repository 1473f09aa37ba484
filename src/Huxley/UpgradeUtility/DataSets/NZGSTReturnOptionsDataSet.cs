/*
 * Declares the NZGSTReturnOptions table and an adapter that writes one options row without
 * RecordID. The table holds a period date, the Rff flag, a reporting period, an accounting basis,
 * and income and expense account record ids. Insert passes these six values in the same order as
 * the adapter's column string.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class NZGSTReturnOptionsDataSet : DataSet
    {
        public class NZGSTReturnOptionsDataTable : TypedTable<NZGSTReturnOptionsRow>
        {
            /// <summary>
            /// ReportingPeriod and AccountingBasis are stored as plain ints, so any enum values
            /// must be cast before they are inserted.
            /// </summary>
            public NZGSTReturnOptionsDataTable()
                : base("NZGSTReturnOptions", "RecordID", "RecordID", typeof(int), "PeriodDate", typeof(DateTime), "Rff", typeof(bool),
                    "ReportingPeriod", typeof(int), "AccountingBasis", typeof(int), "IncomeAccountRecordID", typeof(int), "ExpenseAccountRecordID", typeof(int))
            {
            }
        }

        public class NZGSTReturnOptionsRow : TypedRow
        {
            internal NZGSTReturnOptionsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.NZGSTReturnOptionsDataSetTableAdapters
{
    public class NZGSTReturnOptionsTableAdapter : TableAdapterBase<NZGSTReturnOptionsDataSet.NZGSTReturnOptionsDataTable>
    {
        public NZGSTReturnOptionsTableAdapter()
            : base("PeriodDate,Rff,ReportingPeriod,AccountingBasis,IncomeAccountRecordID,ExpenseAccountRecordID")
        {
        }

        /// <summary>
        /// Only the two account record ids are nullable. Passing null for either one hands a null
        /// to InsertRow for that column, while the date, flag and two ints are always supplied.
        /// </summary>
        public int Insert(DateTime periodDate, bool rff, int reportingPeriod, int accountingBasis, int? incomeAccountRecordID, int? expenseAccountRecordID) =>
            InsertRow(periodDate, rff, reportingPeriod, accountingBasis, incomeAccountRecordID, expenseAccountRecordID);
    }
}
