/*
 * Declares the PaymentMethod table with a short MethodType and a Description under RecordID. Its
 * adapter inserts a full row, and the caller chooses the RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PaymentMethodDataSet : DataSet
    {
        public class PaymentMethodDataTable : TypedTable<PaymentMethodRow>
        {
            public PaymentMethodDataTable()
                : base("PaymentMethod", "RecordID", "RecordID", typeof(int), "MethodType", typeof(short), "Description", typeof(string))
            {
            }
        }

        public class PaymentMethodRow : TypedRow
        {
            internal PaymentMethodRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentMethodDataSetTableAdapters
{
    public class PaymentMethodTableAdapter : TableAdapterBase<PaymentMethodDataSet.PaymentMethodDataTable>
    {
        /// <summary>
        /// With no column-list constructor, the caller passes recordID explicitly, followed by
        /// methodType as a short and then the description.
        /// </summary>
        public int Insert(int recordID, short methodType, string description) =>
            InsertRow(recordID, methodType, description);
    }
}
