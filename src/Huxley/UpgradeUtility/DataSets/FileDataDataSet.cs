/*
 * Defines the FileData table, whose second constructor argument names FileId, a Guid, where the
 * other tables name RecordID, and an adapter that inserts one id with its byte array.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class FileDataDataSet : DataSet
    {
        public class FileDataDataTable : TypedTable<FileDataRow>
        {
            public FileDataDataTable()
                : base("FileData", "FileId", "FileId", typeof(Guid), "FileNumberData", typeof(byte[]))
            {
            }
        }

        public class FileDataRow : TypedRow
        {
            internal FileDataRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.FileDataDataSetTableAdapters
{
    public class FileDataTableAdapter : TableAdapterBase<FileDataDataSet.FileDataDataTable>
    {
        /// <summary>
        /// No column list is given to the base, and the caller passes fileId as the first value.
        /// </summary>
        public int Insert(Guid fileId, byte[] fileNumberData) =>
            InsertRow(fileId, fileNumberData);
    }
}
