/*
 * Reads Term rows into typed rows that are looked up by RecordID and read field by field. It also
 * supplies a matching adapter whose insert list leaves out RecordID, so the adapter's Update
 * inserts rows without RecordID and changes the other five columns where RecordID matches.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TermsAutoInsertDataSet : DataSet
    {
        public class TermDataTable : TypedTable<TermRow>
        {
            public TermDataTable()
                : base("Term", "RecordID", "RecordID", typeof(int), "PaymentType", typeof(short), "NumberOfDaysForDiscount", typeof(short),
                    "NumberOfDaysForBalanceDue", typeof(short), "DiscountForEarlyPayment", typeof(double), "ChargeForLatePayment", typeof(double))
            {
            }

            /// <summary>
            /// Searches on the RecordID primary key and returns null when no row has that value.
            /// </summary>
            public TermRow FindByRecordID(int recordID) => FindTypedRow(recordID);
        }

        public class TermRow : TypedRow
        {
            internal TermRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Every property returns a value type, so each one throws StrongTypingException if its
            /// column is DBNull.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public short PaymentType => Get<short>("PaymentType");
            public short NumberOfDaysForDiscount => Get<short>("NumberOfDaysForDiscount");
            public short NumberOfDaysForBalanceDue => Get<short>("NumberOfDaysForBalanceDue");
            public double DiscountForEarlyPayment => Get<double>("DiscountForEarlyPayment");
            public double ChargeForLatePayment => Get<double>("ChargeForLatePayment");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters
{
    public class TermTableAdapter : TableAdapterBase<TermsAutoInsertDataSet.TermDataTable>
    {
        public TermTableAdapter()
            : base("PaymentType,NumberOfDaysForDiscount,NumberOfDaysForBalanceDue,DiscountForEarlyPayment,ChargeForLatePayment")
        {
        }
    }
}
