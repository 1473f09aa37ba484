/*
 * Typed DataSet and table adapter for the UserRole table, which pairs a user id with a role id.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserRoleDataSet : DataSet
    {
        public class UserRoleDataTable : TypedTable<UserRoleRow>
        {
            public UserRoleDataTable()
                : base("UserRole", null, "UserId", typeof(int), "RoleId", typeof(int))
            {
            }
        }

        public class UserRoleRow : TypedRow
        {
            internal UserRoleRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserRoleDataSetTableAdapters
{
    public class UserRoleTableAdapter : TableAdapterBase<UserRoleDataSet.UserRoleDataTable>
    {
        /// <summary>
        /// The arguments go to InsertRow in column order, userId before roleId.
        /// </summary>
        public int Insert(int userId, int roleId) =>
            InsertRow(userId, roleId);
    }
}
