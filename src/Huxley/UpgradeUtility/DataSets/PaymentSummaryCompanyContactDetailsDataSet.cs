/*
 * Declares an empty-shaped PaymentSummaryCompanyContactDetails table and an adapter with no
 * members of its own. Any use of them goes through what TypedTable and TableAdapterBase provide.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PaymentSummaryCompanyContactDetailsDataSet : DataSet
    {
        public class PaymentSummaryCompanyContactDetailsDataTable : TypedTable<PaymentSummaryCompanyContactDetailsRow>
        {
            /// <summary>
            /// Only the table name is given. Null is passed where other tables in these files pass
            /// a key column name and their column definitions.
            /// </summary>
            public PaymentSummaryCompanyContactDetailsDataTable()
                : base("PaymentSummaryCompanyContactDetails", null)
            {
            }
        }

        public class PaymentSummaryCompanyContactDetailsRow : TypedRow
        {
            internal PaymentSummaryCompanyContactDetailsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentSummaryCompanyContactDetailsDataSetTableAdapters
{
    /// <summary>
    /// Adds nothing to the base, so it is constructed through the base's parameterless constructor.
    /// </summary>
    public class PaymentSummaryCompanyContactDetailsTableAdapter : TableAdapterBase<PaymentSummaryCompanyContactDetailsDataSet.PaymentSummaryCompanyContactDetailsDataTable>
    {
    }
}
