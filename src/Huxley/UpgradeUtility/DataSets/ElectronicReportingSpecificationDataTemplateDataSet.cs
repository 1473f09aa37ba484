/*
 * Defines the ElectronicReportingSpecificationDataTemplate table and an adapter for it. Unlike the
 * other tables, its constructor gives only the table name and lists no columns. The adapter
 * declares no members, so all of its behaviour comes from TableAdapterBase.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ElectronicReportingSpecificationDataTemplateDataSet : DataSet
    {
        public class ElectronicReportingSpecificationDataTemplateDataTable : TypedTable<ElectronicReportingSpecificationDataTemplateRow>
        {
            /// <summary>
            /// Passes null where the other tables pass RecordID, and no name/type pairs follow it.
            /// </summary>
            public ElectronicReportingSpecificationDataTemplateDataTable()
                : base("ElectronicReportingSpecificationDataTemplate", null)
            {
            }
        }

        public class ElectronicReportingSpecificationDataTemplateRow : TypedRow
        {
            internal ElectronicReportingSpecificationDataTemplateRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ElectronicReportingSpecificationDataTemplateDataSetTableAdapters
{
    public class ElectronicReportingSpecificationDataTemplateTableAdapter : TableAdapterBase<ElectronicReportingSpecificationDataTemplateDataSet.ElectronicReportingSpecificationDataTemplateDataTable>
    {
    }
}
