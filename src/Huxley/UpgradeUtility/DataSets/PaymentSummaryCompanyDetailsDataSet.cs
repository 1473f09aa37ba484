/*
 * Declares the PaymentSummaryCompanyDetails table by name only, with a typed row that has no
 * accessors and an adapter with no members of its own.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PaymentSummaryCompanyDetailsDataSet : DataSet
    {
        public class PaymentSummaryCompanyDetailsDataTable : TypedTable<PaymentSummaryCompanyDetailsRow>
        {
            /// <summary>
            /// Passes null after the table name, so this constructor declares no key or columns.
            /// </summary>
            public PaymentSummaryCompanyDetailsDataTable()
                : base("PaymentSummaryCompanyDetails", null)
            {
            }
        }

        public class PaymentSummaryCompanyDetailsRow : TypedRow
        {
            internal PaymentSummaryCompanyDetailsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentSummaryCompanyDetailsDataSetTableAdapters
{
    /// <summary>
    /// Has no constructor or methods, so it only fixes the base adapter to this table type.
    /// </summary>
    public class PaymentSummaryCompanyDetailsTableAdapter : TableAdapterBase<PaymentSummaryCompanyDetailsDataSet.PaymentSummaryCompanyDetailsDataTable>
    {
    }
}
