/*
 * Maps the StatePayrollTax table: per state index, two payroll tax numbers, minimum and maximum
 * wages, a reduction amount and its step, a rate and three int settings. The adapter leaves
 * RecordID out of its column list, and the eleven names in that list follow the order of the
 * table's other columns and of Insert's parameters.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class StatePayrollTaxDataSet : DataSet
    {
        public class StatePayrollTaxDataTable : TypedTable<StatePayrollTaxRow>
        {
            /// <summary>
            /// The wage bounds, the reduction amount and step, and the rate are decimal columns;
            /// the tax numbers are strings.
            /// </summary>
            public StatePayrollTaxDataTable()
                : base("StatePayrollTax", "RecordID", "RecordID", typeof(int), "StateIndex", typeof(int), "PayrollTaxNumber", typeof(string),
                    "AlternatePayrollTaxNumber", typeof(string), "MinWageForPayrollTax", typeof(decimal), "MaxWageForPayrollTax", typeof(decimal),
                    "PayrollTaxReductionAmount", typeof(decimal), "PayrollTaxReductionForEvery", typeof(decimal), "PayrollTaxRate", typeof(decimal),
                    "Setting1", typeof(int), "Setting2", typeof(int), "Setting3", typeof(int))
            {
            }
        }

        public class StatePayrollTaxRow : TypedRow
        {
            internal StatePayrollTaxRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.StatePayrollTaxDataSetTableAdapters
{
    public class StatePayrollTaxTableAdapter : TableAdapterBase<StatePayrollTaxDataSet.StatePayrollTaxDataTable>
    {
        /// <summary>
        /// The list is built from two string literals joined with +, so the comma ending the first
        /// literal is what keeps MaxWageForPayrollTax and PayrollTaxReductionAmount apart.
        /// </summary>
        public StatePayrollTaxTableAdapter()
            : base("StateIndex,PayrollTaxNumber,AlternatePayrollTaxNumber,MinWageForPayrollTax,MaxWageForPayrollTax," +
                "PayrollTaxReductionAmount,PayrollTaxReductionForEvery,PayrollTaxRate,Setting1,Setting2,Setting3")
        {
        }

        /// <summary>
        /// No parameter is nullable, so every listed column receives a value on insert.
        /// </summary>
        public int Insert(int stateIndex, string payrollTaxNumber, string alternatePayrollTaxNumber, decimal minWageForPayrollTax,
            decimal maxWageForPayrollTax, decimal payrollTaxReductionAmount, decimal payrollTaxReductionForEvery, decimal payrollTaxRate, int setting1,
            int setting2, int setting3) =>
            InsertRow(stateIndex, payrollTaxNumber, alternatePayrollTaxNumber, minWageForPayrollTax, maxWageForPayrollTax, payrollTaxReductionAmount,
                payrollTaxReductionForEvery, payrollTaxRate, setting1, setting2, setting3);
    }
}
