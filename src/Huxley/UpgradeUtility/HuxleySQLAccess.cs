/*
 * Static helpers that run SQL Server Compact query text on a connection the caller supplies,
 * filling a new DataSet or a caller's DataTable or returning one scalar, plus a builder for a
 * parenthesised list of enum codes such as "(1,2,5)".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    public class HuxleySQLAccess
    {
        public static DataSet GetData(SqlCeConnection connection, string query)
        {
            var ds = new DataSet();
            using (var sda = new SqlCeDataAdapter())
            using (var cmd = new SqlCeCommand { CommandText = query })
            {
                cmd.Connection = connection;
                sda.SelectCommand = cmd;
                // Fill opens the connection itself if it is closed and restores it afterwards, so
                // callers need not open it first.
                sda.Fill(ds);
            }
            return ds;
        }

        public static void GetData2(DataTable ds, SqlCeConnection connection, string query)
        {
            using (var sda = new SqlCeDataAdapter())
            using (var cmd = new SqlCeCommand { CommandText = query })
            {
                cmd.Connection = connection;
                sda.SelectCommand = cmd;
                // Rows are appended to the table the caller passed in; nothing is cleared first.
                sda.Fill(ds);
            }
            return;
        }

        public static object ExecuteScalar(SqlCeConnection connection, string query)
        {
            using (var cmd = new SqlCeCommand { CommandText = query })
            {
                cmd.Connection = connection;
                // Unlike Fill, ExecuteScalar needs the connection already open; it returns the
                // first column of the first row, or null when there are no rows.
                return cmd.ExecuteScalar();
            }
        }

        // Return Premier Owner code listing
        public static string GetPremierOwnerListing()
        {
            // An int-backed enum value's hash code is its underlying integer, so values 1, 2 and 5
            // build "(1,2,5," and the trailing comma is then replaced by ")".
            var codeStr = Enum.GetValues(typeof(PremierWindowOwner)).Cast<object>().Aggregate("(",
                (current, item) =>
                    current + item.GetHashCode() + ",");
            return codeStr.Remove(codeStr.Length - 1) + ")";
        }
    }
}
