/*
 * Typed DataSet and adapter for the UserSettings table.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserSettingsDataSet : DataSet
    {
        public class UserSettingsDataTable : TypedTable<UserSettingsRow>
        {
            public UserSettingsDataTable()
                : base("UserSettings", null)
            {
            }
        }

        public class UserSettingsRow : TypedRow
        {
            internal UserSettingsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserSettingsDataSetTableAdapters
{
    /// <summary>
    /// The adapter declares nothing of its own and so has no typed Insert.
    /// </summary>
    public class UserSettingsTableAdapter : TableAdapterBase<UserSettingsDataSet.UserSettingsDataTable>
    {
    }
}
