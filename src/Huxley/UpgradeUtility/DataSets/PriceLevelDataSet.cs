/*
 * Declares the PriceLevel table with a level index, name and active flag under RecordID.
 * PriceLevelRow reads back RecordID and LevelIndex. The adapter lists three data columns without
 * RecordID and inserts through InsertIdentity.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class PriceLevelDataSet : DataSet
    {
        public class PriceLevelDataTable : TypedTable<PriceLevelRow>
        {
            public PriceLevelDataTable()
                : base("PriceLevel", "RecordID", "RecordID", typeof(int), "LevelIndex", typeof(int), "Name", typeof(string), "IsActive", typeof(bool))
            {
            }
        }

        public class PriceLevelRow : TypedRow
        {
            internal PriceLevelRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Read-only accessors that read the RecordID and LevelIndex columns by name as int.
            /// They expose the key together with the level's index.
            /// </summary>
            public int RecordID => Get<int>("RecordID");
            public int LevelIndex => Get<int>("LevelIndex");
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.PriceLevelDataSetTableAdapters
{
    public class PriceLevelTableAdapter : TableAdapterBase<PriceLevelDataSet.PriceLevelDataTable>
    {
        /// <summary>
        /// RecordID is not in this list. Insert supplies levelIndex, name and isActive in this
        /// order.
        /// </summary>
        public PriceLevelTableAdapter()
            : base("LevelIndex,Name,IsActive")
        {
        }

        /// <summary>Inserts a price level and returns its new RecordID.</summary>
        public int Insert(int levelIndex, string name, bool isActive) =>
            InsertIdentity(levelIndex, name, isActive);
    }
}
