/*
 * Fetches memo rows by record id on the connection set by InitialiseConnection and returns single
 * text fields of them as strings. Only the most recently fetched row is cached, so repeated
 * lookups of the same id run one query. A null or zero id yields an empty string without touching
 * the database.
 */
using System;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    public class MemoData : IDisposable
    {
        private readonly DataSets.MemoDataSetTableAdapters.MemoTableAdapter _memoTableAdapter;
        private bool _disposed;

        /// <summary>
        /// Id of the cached row. Its starting value of 0 can never match a lookup, because id 0 is
        /// rejected before the cache is checked.
        /// </summary>
        private int _cacheRecordId;
        private MemoDataSet.MemoRow _cacheRow;

        public MemoData()
        {
            _memoTableAdapter = new DataSets.MemoDataSetTableAdapters.MemoTableAdapter();
            _cacheRecordId = 0;
        }

        /// <summary>
        /// Must be called before any memo lookup, since every query uses this adapter's connection.
        /// </summary>
        public void InitialiseConnection(SqlCeConnection dbConnection)
        {
            _memoTableAdapter.Connection = dbConnection;
        }

        /// <summary>
        /// Returns null for a null or zero id, and the cached row when the id matches; otherwise it
        /// queries and then replaces the cache. Because only one row is cached, the ids 5, 5, 7, 5
        /// run three queries. The memo must exist, since reading Rows[0] of an empty result throws.
        /// </summary>
        private MemoDataSet.MemoRow GetMemoRow(int? lineMemoId)
        {
            MemoDataSet.MemoRow row = null;
            if (lineMemoId.GetValueOrDefault() != 0)
            {
                if (lineMemoId == _cacheRecordId)
                    return _cacheRow;

                using (var memoTable = new MemoDataSet.MemoDataTable())
                {
                    HuxleySQLAccess.GetData2(memoTable, _memoTableAdapter.Connection,
                        string.Format("SELECT * from Memo WHERE RecordID = {0}", lineMemoId));

                    _cacheRecordId = (int)lineMemoId;
                    _cacheRow = (MemoDataSet.MemoRow)memoTable.Rows[0];
                }

                row = _cacheRow;
            }
            return row;
        }

        /// <summary>
        /// Checks the id itself before calling GetMemoRow, giving the same empty result for a null
        /// or zero id.
        /// </summary>
        public string GetMemo1(int? lineMemoId)
        {
            if (lineMemoId.GetValueOrDefault() != 0)
            {
                var memoRow = GetMemoRow(lineMemoId);
                if (memoRow != null)
                    return memoRow.MemoInfo1;
            }
            return string.Empty;
        }

        /// <summary>
        /// Like every accessor below, returns an empty string when GetMemoRow gives no row, which
        /// happens only for a null or zero id.
        /// </summary>
        public string GetMemo2(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo2;
        }

        public string GetMemo3(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo3;
        }

        public string GetMemo4(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo4;
        }

        public string GetMemo5(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo5;
        }

        public string GetMemo6(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo6;
        }

        public string GetMemo7(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo7;
        }

        public string GetMemo9(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo9;
        }

        public string GetMemo10(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo10;
        }

        public string GetMemo11(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo11;
        }

        public string GetMemo12(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo12;
        }

        public string GetMemo13(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo13;
        }

        public string GetMemo14(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo14;
        }

        public string GetMemo15(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo15;
        }

        public string GetMemo16(int? lineMemoId)
        {
            var memoRow = GetMemoRow(lineMemoId);
            return memoRow == null ? string.Empty : memoRow.MemoInfo16;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by _disposed, so the adapter is disposed once and repeated calls do nothing
        /// further.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _memoTableAdapter.Dispose();
                }
            }

            _disposed = true;
        }

        #endregion IDisposale
    }
}
