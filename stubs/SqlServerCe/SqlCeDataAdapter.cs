// Stand-in for the SQL Server Compact engine over SQLite: the data adapter. Fill and Update come
// from DbDataAdapter; UpdateCommand is typed, as callers add parameters to it.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public new SqlCeCommand UpdateCommand
        {
            get => (SqlCeCommand)base.UpdateCommand;
            set => base.UpdateCommand = value;
        }
    }
}
