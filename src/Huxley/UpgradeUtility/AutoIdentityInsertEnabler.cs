/*
 * Switches IDENTITY_INSERT on for one table when constructed and off again when disposed, so rows
 * with explicit identity values can be inserted inside a using block. Both commands run on the
 * caller's connection, which this class never opens or closes.
 */
using System;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    /// <summary>
    /// Ensures correct opening and closing of Identity insert while the using block is in effect
    /// </summary>
    class AutoIdentityInsertEnabler : IDisposable
    {
        public string TableName { get; private set; }

        public SqlCeConnection DbConnection { get; private set; }

        public AutoIdentityInsertEnabler(string tableName, SqlCeConnection dbConnection)
        {
            TableName = tableName;
            DbConnection = dbConnection;

            try
            {
                // Closing brackets in the name are doubled so it stays a single bracketed
                // identifier; for example a]b becomes [a]]b].
                using (SqlCeCommand identityInsertOn = new SqlCeCommand("SET IDENTITY_INSERT [" + TableName.Replace("]", "]]") + "] ON", DbConnection))
                {
                    identityInsertOn.ExecuteNonQuery();           
                }
            }
            catch (Exception e)
            {
                // The original error is kept as the inner exception.
                throw new HuxleyUpgraderException(ExceptionCodes.CantAutoIdentityInsert, "AutoPrimaryKeyInsert in " + TableName, e);
            }
        }

        public void Dispose()
        {
            try
            {
                // Dispose runs the same statement with OFF.
                using (SqlCeCommand identityInsertOff = new SqlCeCommand("SET IDENTITY_INSERT [" + TableName.Replace("]", "]]") + "] OFF", DbConnection))
                {
                    identityInsertOff.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // A failure here throws during Dispose, and inside a using block that exception
                // replaces any exception already leaving the block.
                throw new HuxleyUpgraderException(ExceptionCodes.CantAutoIdentityInsert, "AutoPrimaryKeyInsert in " + TableName, e);
            } 
        }
    }
}
