/*
 * Defines a DbVersionInfo table built from only its name, with null where other tables give their
 * key column, and an adapter that declares nothing beyond its base.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class DbVersionInfoDataSet : DataSet
    {
        public class DbVersionInfoDataTable : TypedTable<DbVersionInfoRow>
        {
            /// <summary>
            /// Passes null instead of a key column name and declares no column pairs.
            /// </summary>
            public DbVersionInfoDataTable()
                : base("DbVersionInfo", null)
            {
            }
        }

        public class DbVersionInfoRow : TypedRow
        {
            internal DbVersionInfoRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.DbVersionInfoDataSetTableAdapters
{
    public class DbVersionInfoTableAdapter : TableAdapterBase<DbVersionInfoDataSet.DbVersionInfoDataTable>
    {
    }
}
