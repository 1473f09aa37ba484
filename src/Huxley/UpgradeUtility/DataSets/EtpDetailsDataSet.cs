/*
 * Defines the EtpDetails table and an adapter that writes one row per Insert call from five
 * values, leaving RecordID out of both the column list and the arguments.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class EtpDetailsDataSet : DataSet
    {
        public class EtpDetailsDataTable : TypedTable<EtpDetailsRow>
        {
            public EtpDetailsDataTable()
                : base("EtpDetails", "RecordID", "RecordID", typeof(int), "PaymentDate", typeof(DateTime), "IsTransitional", typeof(bool),
                    "IsEarlyIncome", typeof(bool), "DeathBenefitType", typeof(int), "EtpCode", typeof(string))
            {
            }
        }

        public class EtpDetailsRow : TypedRow
        {
            internal EtpDetailsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.EtpDetailsDataSetTableAdapters
{
    public class EtpDetailsTableAdapter : TableAdapterBase<EtpDetailsDataSet.EtpDetailsDataTable>
    {
        public EtpDetailsTableAdapter()
            : base("PaymentDate,IsTransitional,IsEarlyIncome,DeathBenefitType,EtpCode")
        {
        }

        /// <summary>
        /// Every argument is required: PaymentDate cannot be null, and the two flags and
        /// DeathBenefitType are value types; only etpCode, a string, can be null.
        /// </summary>
        public int Insert(DateTime paymentDate, bool isTransitional, bool isEarlyIncome, int deathBenefitType, string etpCode) =>
            InsertRow(paymentDate, isTransitional, isEarlyIncome, deathBenefitType, etpCode);
    }
}
