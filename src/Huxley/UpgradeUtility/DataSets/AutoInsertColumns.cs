using System.Data;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    /// <summary>The insert columns of an AutoInsert adapter: every column of its table but the identity.</summary>
    internal static class AutoInsertColumns
    {
        public static string Of<TTable>() where TTable : DataTable, new() =>
            string.Join(",", new TTable().Columns.Cast<DataColumn>().Where(c => !c.AutoIncrement).Select(c => c.ColumnName));
    }
}
