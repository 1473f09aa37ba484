/*
 * Copies each legacy location row into the Location table under its original record ID, first
 * creating an Address row for it. Notes and address text are looked up in AlphaDataTable through
 * the row's pointers. A null pointer, or a pointer with no matching row, leaves those fields
 * empty, but an Address row is still inserted. Identity insert stays on for the location table for
 * the whole loop, and progress is reported after each row.
 */
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.LocationDataSetTableAdapters;


namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    // ReSharper disable InconsistentNaming
    internal class LocationTableMigrateStep : MigrateStep
    {
        #region Fields

        private readonly LocationTableAdapter _locationFileTableAdapter;
        private DataSets.AddressAutoInsertDataSetTableAdapters.AddressTableAdapter _addressTableAdapter;

        /// <summary>
        /// These are source field names; the bracketed number is part of the name looked up.
        /// </summary>
        private const string LOCATION_ID11 = @"locationID[11]";
        private const string LOCATION_NAME31 = @"locationName[31]";
        private const string LF = @"lf";

        #endregion

        #region Constructors

        public LocationTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // Both adapters share the base class's destination connection.
            _locationFileTableAdapter = new LocationTableAdapter { Connection = DestDbCeConnection };
            _addressTableAdapter = new DataSets.AddressAutoInsertDataSetTableAdapters.AddressTableAdapter { Connection = DestDbCeConnection };

            EventDetails.StepDescription = @"Location Table";
        }

        #endregion

        #region Methods

        protected override void Migrate()
        {
            var countedRow = 0;

            // The table name comes from the adapter's first table mapping, so identity insert is
            // switched on for the table this adapter writes to.
            var locationTableName = _locationFileTableAdapter.Adapter.TableMappings[0].DataSetTable;
            AlphaFileDataSet.AlphaFileDataTable alphaFileDataTable = AlphaDataTable;

            // While this scope is open, Location inserts supply recordID explicitly, so source
            // record IDs are kept unchanged.
            using (new AutoIdentityInsertEnabler(locationTableName, DestDbCeConnection))
            {
                // Enumerate each row
                foreach (PrmDataRow prmDataRow in PrmTableAccessor.DataRows)
                {
                    // Read row from file
                    var recordID = (int)prmDataRow[REC_ID];
                    var locationID = PrmDataUtility.ByteArrayToString((byte[])prmDataRow[LOCATION_ID11]);
                    var locationName = PrmDataUtility.ByteArrayToString((byte[])prmDataRow[LOCATION_NAME31]);
                    var addressPtr = (int?)prmDataRow["addressPtr"];
                    var notesPtr = (int?)prmDataRow["notesPtr"];
                    // A flag bit equal to 1 means not locked. Bit 0 gives lockedForBuying and bit
                    // 1 gives lockedForSelling, each read as a one-bit integer.
                    var lockedForBuying = PrmDataUtility.IntFromBitArray((System.Collections.BitArray)prmDataRow[LF], 0, 1) != 1;
                    var lockedForSelling = PrmDataUtility.IntFromBitArray((System.Collections.BitArray)prmDataRow[LF], 1, 1) != 1;

                    var notes = string.Empty;
                   
                    // Only the location with record ID 1 is marked as preserved.
                    var preservedLocation = recordID == 1;

                    // Get Data for selected rows
                    var addressRow1 = string.Empty;
                    var addressRow2 = string.Empty;
                    var addressRow3 = string.Empty;
                    var city = string.Empty;
                    var state = string.Empty;
                    var postCode = string.Empty;
                    var dep = string.Empty;

                    if (notesPtr.HasValue)
                    {
                        // Only AlphaInfo01 of the notes row is used.
                        AlphaFileDataSet.AlphaFileRow notesRow = alphaFileDataTable.FindByRecordID((int)notesPtr);
                        if (null != notesRow)
                        {
                            notes = notesRow.AlphaInfo01;
                        }
                    }
                    if (addressPtr.HasValue)
                    {
                        AlphaFileDataSet.AlphaFileRow addressRow = alphaFileDataTable.FindByRecordID((int)addressPtr);
                        if (null != addressRow)
                        {
                            // AlphaInfo01 to AlphaInfo07 map in order to three address lines,
                            // city, state, postcode and dep.
                            addressRow1 = addressRow.AlphaInfo01;
                            addressRow2 = addressRow.AlphaInfo02;
                            addressRow3 = addressRow.AlphaInfo03;
                            city = addressRow.AlphaInfo04;
                            state = addressRow.AlphaInfo05;
                            postCode = addressRow.AlphaInfo06;
                            dep = addressRow.AlphaInfo07;
                        }
                    }

                    // This value is passed for every country-related argument of the address
                    // insert, so those columns get empty strings.
                    var countryCode = string.Empty;

                    // Update the Identity for the target table
                    MigrateStepHelpers.UpdateIdentityForTable("Address", DestDbCeConnection);

                    // Add Address
                    _addressTableAdapter = new DataSets.AddressAutoInsertDataSetTableAdapters.AddressTableAdapter{Connection = DestDbCeConnection};

                    // InsertNewRow's result is stored on the Location row as its address
                    // reference. UpdateIdentityForTable runs for Address before each of these
                    // inserts.
                    var getAddressRecordId = _addressTableAdapter.InsertNewRow(addressRow1, addressRow2, addressRow3, city, state, dep, countryCode, countryCode, countryCode, countryCode, countryCode, postCode, countryCode);
                    
                    // Add Data to target
                    _locationFileTableAdapter.Insert(recordID, locationID, locationName, lockedForBuying, lockedForSelling, notes, preservedLocation, getAddressRecordId);
                    // The count rises only after both inserts for the row have returned.
                    countedRow++;



                    // Inform caller of any updates to the upgrade status
                    EventDetails.CurrentStepItemNumber = countedRow;

                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// Base cleanup runs first, then the location adapter and whichever address adapter
        /// _addressTableAdapter holds at that moment are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _locationFileTableAdapter.Dispose();
                _addressTableAdapter.Dispose();
            }
        }
        #endregion
    }
}
