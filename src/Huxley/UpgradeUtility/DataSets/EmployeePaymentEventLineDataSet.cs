/*
 * Defines the EmployeePaymentEventLine table with a typed row class whose properties read and
 * write columns by name through Get and Set. Callers create rows with
 * NewEmployeePaymentEventLineRow and fill them through these properties. The adapter declares no
 * members of its own, and unlike the allocation tables this table calls no Identity.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EmployeePaymentEventLineDataSet : DataSet
    {
        public class EmployeePaymentEventLineDataTable : TypedTable<EmployeePaymentEventLineRow>
        {
            public EmployeePaymentEventLineDataTable()
                : base("EmployeePaymentEventLine", "RecordID", "RecordID", typeof(int), "EmployeePaymentEventId", typeof(int), "Type", typeof(int),
                    "AccountId", typeof(int), "ExpenseAccountId", typeof(int), "PayrollCategoryId", typeof(int),
                    "EntitlementPayrollCategoryId", typeof(int), "Amount", typeof(decimal), "Hours", typeof(decimal),
                    "IsLiabilityPaid", typeof(bool), "StartDate", typeof(DateTime), "EndDate", typeof(DateTime), "Notes", typeof(string))
            {
            }

            /// <summary>
            /// Wraps NewTypedRow so callers get a row typed as EmployeePaymentEventLineRow and can
            /// set its columns through its properties.
            /// </summary>
            public EmployeePaymentEventLineRow NewEmployeePaymentEventLineRow() => NewTypedRow();
        }

        public class EmployeePaymentEventLineRow : TypedRow
        {
            internal EmployeePaymentEventLineRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property's string must match exactly a column name given in the table
            /// constructor; RecordID, Type, AccountId, PayrollCategoryId and Amount are the only
            /// ones that can also be read back.
            /// </summary>
            public int RecordID { get => Get<int>("RecordID"); set => Set("RecordID", value); }
            /// <summary>
            /// This property is set-only, so the value can be written into the row but not read
            /// through this class; the same holds for every other property without a get.
            /// </summary>
            public int EmployeePaymentEventId { set => Set("EmployeePaymentEventId", value); }
            public int Type { get => Get<int>("Type"); set => Set("Type", value); }
            public int AccountId { get => Get<int>("AccountId"); set => Set("AccountId", value); }
            public int ExpenseAccountId { set => Set("ExpenseAccountId", value); }
            public int PayrollCategoryId { get => Get<int>("PayrollCategoryId"); set => Set("PayrollCategoryId", value); }
            public int EntitlementPayrollCategoryId { set => Set("EntitlementPayrollCategoryId", value); }
            public decimal Amount { get => Get<decimal>("Amount"); set => Set("Amount", value); }
            public decimal Hours { set => Set("Hours", value); }
            public bool IsLiabilityPaid { set => Set("IsLiabilityPaid", value); }
            public DateTime StartDate { set => Set("StartDate", value); }
            public DateTime EndDate { set => Set("EndDate", value); }
            public string Notes { set => Set("Notes", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePaymentEventLineDataSetTableAdapters
{
    public class EmployeePaymentEventLineTableAdapter : TableAdapterBase<EmployeePaymentEventLineDataSet.EmployeePaymentEventLineDataTable>
    {
    }
}
