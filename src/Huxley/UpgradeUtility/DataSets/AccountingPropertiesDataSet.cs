/*
 * Declares the AccountingProperties table: a conversion date, fiscal month and year, number of
 * periods and a payroll conversion date, keyed by RecordID. The adapter lists every column but the
 * key and inserts a row from those values.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class AccountingPropertiesDataSet : DataSet
    {
        public class AccountingPropertiesDataTable : TypedTable<AccountingPropertiesRow>
        {
            /// <summary>
            /// LastFiscalMonth, CurrentFiscalYear and NumberOfPeriods are typed short, so callers
            /// pass short values.
            /// </summary>
            public AccountingPropertiesDataTable()
                : base("AccountingProperties", "RecordID", "RecordID", typeof(int), "ConvertDate", typeof(DateTime), "LastFiscalMonth", typeof(short),
                    "CurrentFiscalYear", typeof(short), "NumberOfPeriods", typeof(short), "PayrollConversionDate", typeof(DateTime))
            {
            }
        }

        public class AccountingPropertiesRow : TypedRow
        {
            internal AccountingPropertiesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.AccountingPropertiesDataSetTableAdapters
{
    public class AccountingPropertiesTableAdapter : TableAdapterBase<AccountingPropertiesDataSet.AccountingPropertiesDataTable>
    {
        /// <summary>
        /// RecordID is left out, and the five columns follow table order.
        /// </summary>
        public AccountingPropertiesTableAdapter()
            : base("ConvertDate,LastFiscalMonth,CurrentFiscalYear,NumberOfPeriods,PayrollConversionDate")
        {
        }

        /// <summary>
        /// The conversionDate parameter fills the ConvertDate column. payrollConversionDate may be
        /// null, while every other value is required.
        /// </summary>
        public int Insert(DateTime conversionDate, short lastFiscalMonth, short currentFiscalYear, short numberOfPeriods, DateTime? payrollConversionDate) =>
            InsertRow(conversionDate, lastFiscalMonth, currentFiscalYear, numberOfPeriods, payrollConversionDate);
    }
}
