/*
 * Declares the ActivitySlipInvoiceMapping table, which holds allocated units and dollars together
 * with a SlipPtr and an InvPurChqPtr, and inserts rows with a RecordID chosen by the caller. The
 * row class reads back the two allocation amounts and SlipPtr. The adapter's Insert passes all
 * seven columns in declared order.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ActivitySlipInvoiceMappingDataSet : DataSet
    {
        public class ActivitySlipInvoiceMappingDataTable : TypedTable<ActivitySlipInvoiceMappingRow>
        {
            public ActivitySlipInvoiceMappingDataTable()
                : base("ActivitySlipInvoiceMapping", "RecordID", "RecordID", typeof(int), "RecordType", typeof(short),
                    "AllocatedUnits", typeof(decimal), "AllocatedDollars", typeof(decimal), "SlipPtr", typeof(int), "InvPurChqPtr", typeof(int),
                    "RecordFlag", typeof(short))
            {
            }
        }

        public class ActivitySlipInvoiceMappingRow : TypedRow
        {
            internal ActivitySlipInvoiceMappingRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The row defines getters for these three columns only, each reading its column by
            /// literal name, so the strings must match the names in the constructor.
            /// </summary>
            public decimal AllocatedUnits => Get<decimal>("AllocatedUnits");
            public decimal AllocatedDollars => Get<decimal>("AllocatedDollars");
            public int SlipPtr => Get<int>("SlipPtr");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivitySlipInvoiceMappingDataSetTableAdapters
{
    public class ActivitySlipInvoiceMappingTableAdapter
        : TableAdapterBase<ActivitySlipInvoiceMappingDataSet.ActivitySlipInvoiceMappingDataTable>
    {
        /// <summary>
        /// slipPtr and invPurChqPtr are nullable. recordType and recordFlag are short to mirror
        /// their column types.
        /// </summary>
        public int Insert(int recordID, short recordType, decimal allocatedUnits, decimal allocatedDollars, int? slipPtr, int? invPurChqPtr,
            short recordFlag) =>
            InsertRow(recordID, recordType, allocatedUnits, allocatedDollars, slipPtr, invPurChqPtr, recordFlag);
    }
}
