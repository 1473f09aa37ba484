/*
 * Maps the UnitOfMeasure table, a RecordID and a Name, and inserts units under a RecordID chosen
 * by the caller.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UnitOfMeasureDataSet : DataSet
    {
        public class UnitOfMeasureDataTable : TypedTable<UnitOfMeasureRow>
        {
            public UnitOfMeasureDataTable()
                : base("UnitOfMeasure", "RecordID", "RecordID", typeof(int), "Name", typeof(string))
            {
            }
        }

        public class UnitOfMeasureRow : TypedRow
        {
            internal UnitOfMeasureRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UnitOfMeasureDataSetTableAdapters
{
    public class UnitOfMeasureTableAdapter : TableAdapterBase<UnitOfMeasureDataSet.UnitOfMeasureDataTable>
    {
        public int Insert(int recordID, string name) =>
            InsertRow(recordID, name);
    }
}
