/*
 * Declares the PaymentDetails table: a payment method id, seven note strings and a LastFourDigits
 * string, under RecordID. The adapter lists the nine data columns without RecordID. It inserts
 * through InsertIdentity, so the caller gets back a value and does not supply the key.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PaymentDetailDataSet : DataSet
    {
        /// <summary>
        /// Rows are plain DataRow, so code that reads this table has to use column names directly.
        /// </summary>
        public class PaymentDetailsDataTable : TypedTable<DataRow>
        {
            public PaymentDetailsDataTable()
                : base("PaymentDetails", "RecordID", "RecordID", typeof(int), "PaymentMethodId", typeof(int), "Notes1", typeof(string), "Notes2", typeof(string),
                    "Notes3", typeof(string), "Notes4", typeof(string), "Notes5", typeof(string), "Notes6", typeof(string), "Notes7", typeof(string),
                    "LastFourDigits", typeof(string))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentDetailDataSetTableAdapters
{
    public class PaymentDetailsTableAdapter : TableAdapterBase<PaymentDetailDataSet.PaymentDetailsDataTable>
    {
        /// <summary>
        /// The order here must match the parameters of InsertNewRow, which go to InsertIdentity in
        /// this same sequence: method id, Notes1 to Notes7, then LastFourDigits.
        /// </summary>
        public PaymentDetailsTableAdapter() : base("PaymentMethodId,Notes1,Notes2,Notes3,Notes4,Notes5,Notes6,Notes7,LastFourDigits")
        {
        }

        /// <summary>Inserts a payment detail and returns its new RecordID.</summary>
        public int InsertNewRow(int paymentMethodId, string notes1, string notes2, string notes3, string notes4, string notes5, string notes6, string notes7,
            string lastFourDigits) =>
            InsertIdentity(paymentMethodId, notes1, notes2, notes3, notes4, notes5, notes6, notes7, lastFourDigits);
    }
}
