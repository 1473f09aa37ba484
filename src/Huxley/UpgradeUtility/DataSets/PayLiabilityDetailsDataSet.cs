/*
 * Describes the PayLiabilityDetails table, whose rows are built in memory rather than through an
 * Insert method. The table marks RecordID with Identity, and it offers NewPayLiabilityDetailsRow
 * for creating typed rows. The typed row has write-only setters for the four data columns. The
 * adapter takes its column list from AutoInsertColumns.Of for this table type, so it has no
 * hand-written string.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PayLiabilityDetailsDataSet : DataSet
    {
        public class PayLiabilityDetailsDataTable : TypedTable<PayLiabilityDetailsRow>
        {
            public PayLiabilityDetailsDataTable()
                : base("PayLiabilityDetails", "RecordID", "RecordID", typeof(int), "ParentBusinessEventLineId", typeof(int),
                    "EmployeePaymentEventId", typeof(int), "EmployeePaymentEventLineId", typeof(int), "Amount", typeof(decimal))
            {
                // RecordID is marked with Identity here. The other constructor arguments only
                // declare columns.
                Identity("RecordID");
            }

            /// <summary>
            /// Returns a new row typed as PayLiabilityDetailsRow so callers can use the setters
            /// below. The row is created by NewTypedRow and is not added to the table here.
            /// </summary>
            public PayLiabilityDetailsRow NewPayLiabilityDetailsRow() => NewTypedRow();
        }

        public class PayLiabilityDetailsRow : TypedRow
        {
            internal PayLiabilityDetailsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These properties have setters only, and each writes its value under the literal
            /// column name. Nothing on this row reads a value back.
            /// </summary>
            public int ParentBusinessEventLineId { set => Set("ParentBusinessEventLineId", value); }
            public int EmployeePaymentEventId { set => Set("EmployeePaymentEventId", value); }
            public int EmployeePaymentEventLineId { set => Set("EmployeePaymentEventLineId", value); }
            public decimal Amount { set => Set("Amount", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PayLiabilityDetailsDataSetTableAdapters
{
    public class PayLiabilityDetailsTableAdapter : TableAdapterBase<PayLiabilityDetailsDataSet.PayLiabilityDetailsDataTable>
    {
        /// <summary>
        /// The column list comes from AutoInsertColumns.Of applied to the table type instead of a
        /// literal string. This keeps it tied to the table declared above.
        /// </summary>
        public PayLiabilityDetailsTableAdapter()
            : base(AutoInsertColumns.Of<PayLiabilityDetailsDataSet.PayLiabilityDetailsDataTable>())
        {
        }
    }
}
