/*
 * Declares the BaslinkOptions table, whose columns cover GST, PAYG and FBT figures: free sales and
 * purchases, instalment amounts and a rate, report and posting flags, and short-coded options,
 * frequencies, accounting bases, FinancialYear and Period. The DataSet class itself is named
 * BaslinkOptions, and its adapter lives in the BaslinkOptionsTableAdapters namespace. The adapter
 * names every column except RecordID, and Insert fills them by position.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class BaslinkOptions : DataSet
    {
        public class BaslinkOptionsDataTable : TypedTable<BaslinkOptionsRow>
        {
            /// <summary>
            /// GSTFreeSales, GSTFreePurchases and PAYGInstalmentRate are double, while the three
            /// instalment amounts are decimal. The options, frequencies, bases, FinancialYear and
            /// Period are short.
            /// </summary>
            public BaslinkOptionsDataTable()
                : base("BaslinkOptions", "RecordID", "RecordID", typeof(int), "GSTFreeSales", typeof(double), "GSTFreePurchases", typeof(double),
                    "GSTInstalmentAmount", typeof(decimal), "PAYGInstalmentAmount", typeof(decimal), "PAYGInstalmentRate", typeof(double),
                    "FBTInstalmentAmount", typeof(decimal), "UseStandardReportForm", typeof(bool), "SuppressErrorsOnPost", typeof(bool),
                    "ForEmployee", typeof(bool), "UseGSTForPurchasesItems", typeof(bool), "ReportPAYGOnTrialBalance", typeof(bool), "GSTOption", typeof(short),
                    "GSTCalculationMethod", typeof(short), "GSTAccountingBasis", typeof(short), "GSTReportingFrequency", typeof(short),
                    "WithholdingFrequency", typeof(short), "InstalmentReportingFrequency", typeof(short), "InstalmentAccountingBasis", typeof(short),
                    "InstalmentOption", typeof(short), "FinancialYear", typeof(short), "Period", typeof(short))
            {
            }
        }

        public class BaslinkOptionsRow : TypedRow
        {
            internal BaslinkOptionsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.BaslinkOptionsTableAdapters
{
    public class BaslinkOptionsTableAdapter : TableAdapterBase<BaslinkOptions.BaslinkOptionsDataTable>
    {
        /// <summary>
        /// The list is built by concatenating string literals, so every piece except the last must
        /// end in a comma. Dropping the comma after FBTInstalmentAmount would join it with
        /// UseStandardReportForm into a single name. The list follows the table's declared order
        /// for all twenty-one non-key columns.
        /// </summary>
        public BaslinkOptionsTableAdapter()
            : base("GSTFreeSales,GSTFreePurchases,GSTInstalmentAmount,PAYGInstalmentAmount,PAYGInstalmentRate,FBTInstalmentAmount," +
                "UseStandardReportForm,SuppressErrorsOnPost,ForEmployee,UseGSTForPurchasesItems,ReportPAYGOnTrialBalance,GSTOption," +
                "GSTCalculationMethod,GSTAccountingBasis,GSTReportingFrequency,WithholdingFrequency,InstalmentReportingFrequency," +
                "InstalmentAccountingBasis,InstalmentOption,FinancialYear,Period")
        {
        }

        /// <summary>
        /// The twenty-one arguments match the list one for one. Parameter types mirror the columns:
        /// pAYGInstalmentRate is double while pAYGInstalmentAmount is decimal, and gSTOption
        /// through period are short.
        /// </summary>
        public int Insert(double gSTFreeSales, double gSTFreePurchases, decimal gSTInstalmentAmount, decimal pAYGInstalmentAmount, double pAYGInstalmentRate,
            decimal fBTInstalmentAmount, bool useStandardReportForm, bool suppressErrorsOnPost, bool forEmployee, bool useGSTForPurchasesItems,
            bool reportPAYGOnTrialBalance, short gSTOption, short gSTCalculationMethod, short gSTAccountingBasis, short gSTReportingFrequency,
            short withholdingFrequency, short instalmentReportingFrequency, short instalmentAccountingBasis, short instalmentOption, short financialYear,
            short period) =>
            InsertRow(gSTFreeSales, gSTFreePurchases, gSTInstalmentAmount, pAYGInstalmentAmount, pAYGInstalmentRate, fBTInstalmentAmount,
                useStandardReportForm, suppressErrorsOnPost, forEmployee, useGSTForPurchasesItems, reportPAYGOnTrialBalance, gSTOption, gSTCalculationMethod,
                gSTAccountingBasis, gSTReportingFrequency, withholdingFrequency, instalmentReportingFrequency, instalmentAccountingBasis, instalmentOption,
                financialYear, period);
    }
}
