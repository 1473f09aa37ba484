/*
 * Maps the Term table together with its ChangeCtr column. The adapter inserts terms under a
 * RecordID that the caller picks, and deletes a term only when RecordID and ChangeCtr both match.
 * Fill, GetData and Update come from the base adapter and are keyed on RecordID.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TermsDataset : DataSet
    {
        public class TermDataTable : TypedTable<TermRow>
        {
            public TermDataTable()
                : base("Term", "RecordID", "RecordID", typeof(int), "PaymentType", typeof(short), "NumberOfDaysForDiscount", typeof(short),
                    "NumberOfDaysForBalanceDue", typeof(short), "DiscountForEarlyPayment", typeof(double), "ChargeForLatePayment", typeof(double),
                    "ChangeCtr", typeof(int))
            {
            }

            public TermRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class TermRow : TypedRow
        {
            internal TermRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ChangeCtr => Get<int>("ChangeCtr");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsDatasetTableAdapters
{
    public class TermTableAdapter : TableAdapterBase<TermsDataset.TermDataTable>
    {
        /// <summary>
        /// ChangeCtr is not in the insert list, so neither Insert nor Update ever writes it.
        /// </summary>
        public TermTableAdapter()
            : base("RecordID,PaymentType,NumberOfDaysForDiscount,NumberOfDaysForBalanceDue,DiscountForEarlyPayment,ChargeForLatePayment")
        {
        }

        public int Insert(int recordID, short paymentType, short numberOfDaysForDiscount, short numberOfDaysForBalanceDue, double discountForEarlyPayment,
            double chargeForLatePayment) =>
            InsertRow(recordID, paymentType, numberOfDaysForDiscount, numberOfDaysForBalanceDue, discountForEarlyPayment, chargeForLatePayment);

        public int Delete(int original_RecordID, int original_ChangeCtr) =>
            Execute("DELETE FROM [Term] WHERE [RecordID] = @p0 AND [ChangeCtr] = @p1", original_RecordID, original_ChangeCtr);
    }
}
