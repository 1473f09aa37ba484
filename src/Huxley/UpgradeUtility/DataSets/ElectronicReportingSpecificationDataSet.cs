/*
 * Defines an ElectronicReportingSpecification table built from only its name, with null where
 * other tables give a key column, a row type with no accessors, and an adapter that declares
 * nothing beyond its base.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class ElectronicReportingSpecificationDataSet : DataSet
    {
        public class ElectronicReportingSpecificationDataTable : TypedTable<ElectronicReportingSpecificationRow>
        {
            /// <summary>
            /// Passes null as the key column and no column pairs, so no column is declared here.
            /// </summary>
            public ElectronicReportingSpecificationDataTable()
                : base("ElectronicReportingSpecification", null)
            {
            }
        }

        public class ElectronicReportingSpecificationRow : TypedRow
        {
            internal ElectronicReportingSpecificationRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.ElectronicReportingSpecificationDataSetTableAdapters
{
    /// <summary>
    /// Declares no constructor or Insert, so it uses TableAdapterBase's default constructor and
    /// whatever members the base provides.
    /// </summary>
    public class ElectronicReportingSpecificationTableAdapter : TableAdapterBase<ElectronicReportingSpecificationDataSet.ElectronicReportingSpecificationDataTable>
    {
    }
}
