/*
 * Typed DataSet and table adapter for the UserProperty table. Besides a type id, a name and a user
 * id, the table has one value column for each of string, int, double, bool, DateTime and long, and
 * the adapter inserts rows through TableAdapterBase.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserPropertyDataSet : DataSet
    {
        public class UserPropertyDataTable : TypedTable<UserPropertyRow>
        {
            public UserPropertyDataTable()
                : base("UserProperty", "RecordID", "RecordID", typeof(int), "PropertyTypeId", typeof(int), "PropertyName", typeof(string),
                    "UserId", typeof(int), "StringValue", typeof(string), "IntValue", typeof(int), "DoubleValue", typeof(double), "BoolValue", typeof(bool),
                    "DateTimeValue", typeof(DateTime), "LongValue", typeof(long))
            {
            }
        }

        public class UserPropertyRow : TypedRow
        {
            internal UserPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserPropertyDataSetTableAdapters
{
    public class UserPropertyTableAdapter : TableAdapterBase<UserPropertyDataSet.UserPropertyDataTable>
    {
        public UserPropertyTableAdapter()
            : base("PropertyTypeId,PropertyName,UserId,StringValue,IntValue,DoubleValue,BoolValue,DateTimeValue,LongValue")
        {
        }

        /// <summary>
        /// Every value parameter except stringValue is nullable, so a caller can pass null for each
        /// value column it does not fill.
        /// </summary>
        public int Insert(int propertyTypeId, string propertyName, int userId, string stringValue, int? intValue, double? doubleValue, bool? boolValue,
            DateTime? dateTimeValue, long? longValue) =>
            InsertRow(propertyTypeId, propertyName, userId, stringValue, intValue, doubleValue, boolValue, dateTimeValue, longValue);
    }
}
