/*
 * Declares the PaymentSummarySession table by name alone, along with a typed row and an adapter
 * that add no members.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PaymentSummarySessionDataSet : DataSet
    {
        public class PaymentSummarySessionDataTable : TypedTable<PaymentSummarySessionRow>
        {
            /// <summary>
            /// Null follows the table name, so no key or column definitions are given here.
            /// </summary>
            public PaymentSummarySessionDataTable()
                : base("PaymentSummarySession", null)
            {
            }
        }

        public class PaymentSummarySessionRow : TypedRow
        {
            internal PaymentSummarySessionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentSummarySessionDataSetTableAdapters
{
    /// <summary>
    /// Empty. The generic argument is the only thing that ties it to this table.
    /// </summary>
    public class PaymentSummarySessionTableAdapter : TableAdapterBase<PaymentSummarySessionDataSet.PaymentSummarySessionDataTable>
    {
    }
}
