/*
 * Describes the ReportablePaymentSummaryField table, with columns for a RecordID, an
 * ElectronicReportingSpecificationDataTemplateId, name and description texts, a line number and a
 * type. The row and adapter classes add no members beyond their bases.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ReportablePaymentSummaryFieldDataSet : DataSet
    {
        public class ReportablePaymentSummaryFieldDataTable : TypedTable<ReportablePaymentSummaryFieldRow>
        {
            /// <summary>
            /// Seven name and type pairs. GeneratedDescription and Description are separate string
            /// columns.
            /// </summary>
            public ReportablePaymentSummaryFieldDataTable()
                : base("ReportablePaymentSummaryField", "RecordID", "RecordID", typeof(int), "ElectronicReportingSpecificationDataTemplateId", typeof(int),
                    "Name", typeof(string), "GeneratedDescription", typeof(string), "Description", typeof(string), "LineNumber", typeof(int),
                    "Type", typeof(int))
            {
            }
        }

        public class ReportablePaymentSummaryFieldRow : TypedRow
        {
            internal ReportablePaymentSummaryFieldRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ReportablePaymentSummaryFieldDataSetTableAdapters
{
    public class ReportablePaymentSummaryFieldTableAdapter : TableAdapterBase<ReportablePaymentSummaryFieldDataSet.ReportablePaymentSummaryFieldDataTable>
    {
    }
}
