/*
 * Maps SupplierPaymentDetails, one row per supplier keyed by SupplierId with a cheque flag,
 * payment method, default job, banking details id and notes, and inserts rows for a given
 * supplier.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class SupplierPaymentDetailsDataSet : DataSet
    {
        public class SupplierPaymentDetailsDataTable : TypedTable<DataRow>
        {
            public SupplierPaymentDetailsDataTable()
                : base("SupplierPaymentDetails", "SupplierId", "SupplierId", typeof(int), "ChequeRequired", typeof(bool), "PaymentMethod", typeof(int),
                    "DefaultJob", typeof(string), "BankingDetailsId", typeof(int), "Notes", typeof(string))
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.SupplierPaymentDetailsDataSetTableAdapters
{
    public class SupplierPaymentDetailsTableAdapter : TableAdapterBase<SupplierPaymentDetailsDataSet.SupplierPaymentDetailsDataTable>
    {
        /// <summary>
        /// paymentMethod is the only nullable argument, so bankingDetailsId always has to be
        /// supplied.
        /// </summary>
        public int Insert(int supplierId, bool chequeRequired, int? paymentMethod, string defaultJob, int bankingDetailsId, string notes) =>
            InsertRow(supplierId, chequeRequired, paymentMethod, defaultJob, bankingDetailsId, notes);
    }
}
