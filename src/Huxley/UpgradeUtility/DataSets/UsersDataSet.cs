/*
 * Typed DataSet and adapter for the User table. UserRow gives typed read access to RecordID and
 * UserName only, while the adapter's Insert takes every column, RecordID included.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UsersDataSet : DataSet
    {
        public class UserDataTable : TypedTable<UserRow>
        {
            public UserDataTable()
                : base("User", "RecordID", "RecordID", typeof(int), "UserName", typeof(string), "UserSince", typeof(DateTime), "IsActive", typeof(bool),
                    "IsAdministrator", typeof(bool), "LastAccess", typeof(DateTime), "EmailAddress", typeof(string))
            {
            }
        }

        public class UserRow : TypedRow
        {
            internal UserRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Both accessors read by column name through TypedRow.Get, so they depend on the names
            /// declared in the table constructor.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public string UserName => Get<string>("UserName");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UsersDataSetTableAdapters
{
    public class UserTableAdapter : TableAdapterBase<UsersDataSet.UserDataTable>
    {
        /// <summary>
        /// recordID comes first, followed by the other six values in table column order. The two
        /// DateTime values are nullable.
        /// </summary>
        public int Insert(int recordID, string userName, DateTime? userSince, bool isActive, bool isAdministrator, DateTime? lastAccess, string emailAddress) =>
            InsertRow(recordID, userName, userSince, isActive, isAdministrator, lastAccess, emailAddress);
    }
}
