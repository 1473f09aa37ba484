/*
 * Contract for a disposable migration task initialised with a SQL Server Compact connection.
 */
using System;
using System.Data.SqlServerCe;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    public interface IMigrationTask : IDisposable
    {
        void InitialiseTask(SqlCeConnection dbConnection);
    }
}
