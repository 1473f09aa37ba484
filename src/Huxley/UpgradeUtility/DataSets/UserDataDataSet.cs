/*
 * Maps the UserData table, keyed by UserId, and inserts one row of binary data per call.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserDataDataSet : DataSet
    {
        public class UserDataDataTable : TypedTable<UserDataRow>
        {
            public UserDataDataTable()
                : base("UserData", "UserId", "UserId", typeof(int), "DataType", typeof(int), "Data", typeof(byte[]), "CheckReference", typeof(byte[]))
            {
            }
        }

        public class UserDataRow : TypedRow
        {
            internal UserDataRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserDataDataSetTableAdapters
{
    /// <summary>
    /// All four columns are inserted, with UserId first. Update finds rows by UserId, and because
    /// UserId is the typed table's primary key, the table refuses two rows with the same UserId.
    /// </summary>
    public class UserDataTableAdapter : TableAdapterBase<UserDataDataSet.UserDataDataTable>
    {
        public int Insert(int userId, int dataType, byte[] data, byte[] checkReference) =>
            InsertRow(userId, dataType, data, checkReference);
    }
}
