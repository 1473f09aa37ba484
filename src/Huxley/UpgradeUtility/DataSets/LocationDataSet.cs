/*
 * Declares the Location table and an adapter that inserts Location rows. The adapter has no
 * constructor of its own, so it relies on the base's parameterless constructor. Its Insert
 * supplies RecordID together with the other seven columns, in the order the table declares them.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class LocationDataSet : DataSet
    {
        public class LocationDataTable : TypedTable<LocationRow>
        {
            public LocationDataTable()
                : base("Location", "RecordID", "RecordID", typeof(int), "Identifier", typeof(string), "Name", typeof(string), "LockedForBuying", typeof(bool),
                    "LockedForSelling", typeof(bool), "Notes", typeof(string), "IsPreserved", typeof(bool), "AddressRecordID", typeof(int))
            {
            }
        }

        public class LocationRow : TypedRow
        {
            internal LocationRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.LocationDataSetTableAdapters
{
    /// <summary>
    /// Unlike the adapters that pass a column list, this one takes its recordID from the caller.
    /// Callers must therefore supply an id that is not already used in the Location table.
    /// </summary>
    public class LocationTableAdapter : TableAdapterBase<LocationDataSet.LocationDataTable>
    {
        public int Insert(int recordID, string identifier, string name, bool lockedForBuying, bool lockedForSelling, string notes, bool isPreserved,
            int addressRecordID) =>
            InsertRow(recordID, identifier, name, lockedForBuying, lockedForSelling, notes, isPreserved, addressRecordID);
    }
}
