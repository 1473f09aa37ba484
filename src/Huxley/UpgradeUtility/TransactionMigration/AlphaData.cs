/*
 * Looks up AlphaInfo01 and AlphaInfo02 text by alpha record ID. The first lookup with a real ID
 * loads the whole AlphaFile table into memory, and later lookups are answered from it.
 * InitialiseConnection must be called before any lookup, because that load uses the table
 * adapter's connection. A one-entry memo of the last requested ID sits in front of the in-memory
 * table.
 */
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    using System;

    public class AlphaData : IDisposable
    {
        private readonly DataSets.AlphaFileDataSetTableAdapters.AlphaFileTableAdapter _alphaTableAdapter;

        private bool _disposed;

        /// <summary>
        /// Zero means nothing is memoised yet; GetAlphaRow rejects zero before the memo check, so
        /// zero never matches a request.
        /// </summary>
        private int _cacheRecordId;

        private AlphaFileDataSet.AlphaFileRow _cacheRow;

        /// <summary>
        /// Shared by all instances, but each constructor sets it back to null, so creating any new
        /// AlphaData forces the next lookup to reload the table.
        /// </summary>
        private static AlphaFileDataSet.AlphaFileDataTable _cacheTable;

        // For performance benefit, we load all Alpha Records on the first lookup so that on search
        // we rely on in memory data table.

        public AlphaData()
        {
            this._alphaTableAdapter = new DataSets.AlphaFileDataSetTableAdapters.AlphaFileTableAdapter();
            this._cacheRecordId = 0;
            _cacheTable = null;
        }

        public void InitialiseConnection(SqlCeConnection dbConnection)
        {
            this._alphaTableAdapter.Connection = dbConnection;
        }

        private AlphaFileDataSet.AlphaFileRow GetAlphaRow(int? lineAlphaId)
        {
            if (lineAlphaId != 0 && lineAlphaId != null)
            {
                if (lineAlphaId == this._cacheRecordId)
                {
                    return this._cacheRow;
                }

                if (_cacheTable == null)
                {
                    var ds = new AlphaFileDataSet.AlphaFileDataTable();
                    HuxleySQLAccess.GetData2(ds, this._alphaTableAdapter.Connection, String.Format(@"SELECT * from AlphaFile"));
                    _cacheTable = ds;
                }

                this._cacheRecordId = lineAlphaId.Value;
                // FindByRecordID yields null for an unknown ID, and that null is memoised too, so
                // repeated misses for the same ID skip the search.
                this._cacheRow = _cacheTable.FindByRecordID(lineAlphaId.Value);
                return this._cacheRow;
            }
            
                // default blank value
                return null;
            

        }

        public string GetAlphaInfo1(int? lineAlphaId)
        {
            if (lineAlphaId != 0 && lineAlphaId != null)
            {
                var alphaRow = this.GetAlphaRow(lineAlphaId);
                if (alphaRow != null)
                {
                    return alphaRow.AlphaInfo01;
                }
            }
            
                // default blank value
                return string.Empty;
            
        }

        public string GetAlphaInfo2(int? lineAlphaId)
        {
            // Zero or null IDs are left to GetAlphaRow, which returns null for them, so this also
            // gives an empty string.
            var alphaRow = this.GetAlphaRow(lineAlphaId);
            if (alphaRow == null)
            {
                return string.Empty;
            }
            else
            {
                return alphaRow.AlphaInfo02;
            }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            this.Dispose(true); 
            GC.SuppressFinalize(this);          
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this._alphaTableAdapter.Dispose();
                }
            }
            // Only a call with disposing true releases the adapter.
            this._disposed = true;
        }
        #endregion
    }
}
