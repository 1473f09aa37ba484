/*
 * Maps the UserAudit table and appends audit entries. Each entry holds a time, a user, a change
 * type, a session and a byte image of the record.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserAuditDataSet : DataSet
    {
        public class UserAuditDataTable : TypedTable<UserAuditRow>
        {
            public UserAuditDataTable()
                : base("UserAudit", "RecordID", "RecordID", typeof(int), "AuditDateTime", typeof(DateTime), "UserId", typeof(int), "UserName", typeof(string),
                    "ChangeType", typeof(byte), "SessionId", typeof(Guid), "RecordImage", typeof(byte[]))
            {
            }
        }

        public class UserAuditRow : TypedRow
        {
            internal UserAuditRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserAuditDataSetTableAdapters
{
    public class UserAuditTableAdapter : TableAdapterBase<UserAuditDataSet.UserAuditDataTable>
    {
        public UserAuditTableAdapter()
            : base("AuditDateTime,UserId,UserName,ChangeType,SessionId,RecordImage")
        {
        }

        public int Insert(DateTime auditDateTime, int userId, string userName, byte changeType, Guid sessionId, byte[] recordImage) =>
            InsertRow(auditDateTime, userId, userName, changeType, sessionId, recordImage);
    }
}
