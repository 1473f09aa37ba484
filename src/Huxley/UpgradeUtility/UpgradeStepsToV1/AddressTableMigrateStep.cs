/*
 * Copies address records from a PRM source table into the destination database's address table,
 * one row at a time. Each source row's addressInfo[V] field holds its fields joined by '\0'.
 * Migrate splits that field, checks the count, picks each field by position and inserts it with
 * the source record id. The adapter shares the base step's destination connection, and progress is
 * reported after every row.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AddressDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class AddressTableMigrateStep : MigrateStep
    {
        private readonly AddressTableAdapter _addressTableAdapter;
        private const int NUM_ADDRESS_STRINGS = 17;

        public AddressTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base (tableAccessor, repositoryDetails, stepNumber)
        {
            // The adapter runs on the step's destination connection, so its inserts go through the
            // connection the base class holds; the adapter itself is released in Dispose.
            _addressTableAdapter = new AddressTableAdapter {Connection = DestDbCeConnection};

            EventDetails.StepDescription = "Address Table";
        }

        protected override void Migrate()
        {
            // allow this code to scale it will implicitly handle different table names (not just "Address").
            var tableName = _addressTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var rowsMigrated = 0;

            // The enabler covers the whole loop and is disposed when the loop ends or throws;
            // every insert passes the source REC_ID as the row id.
            using (new AutoIdentityInsertEnabler(tableName, DestDbCeConnection))
            {
                foreach (var row in PrmTableAccessor.DataRows)
                {
                    var addressStrings = ((string) row["addressInfo[V]"]).Split('\0');

                    // Split yields one more piece than there are separators, so a value with 16
                    // '\0' characters gives 17 pieces; any other count stops the whole step with
                    // an exception.
                    if (addressStrings.Length != NUM_ADDRESS_STRINGS)
                        throw new HuxleyUpgraderException(ExceptionCodes.MTUMigrationGeneralFailure, "Missing fields in AddressFile AddressInfo field", new object[]{});

                    var id = (int)row[REC_ID];
                    var proxyName = addressStrings[0];
                    var department = addressStrings[1];
                    var addLine1 = addressStrings[2];
                    var addLine2 = addressStrings[3];
                    var addLine3 = addressStrings[4];
                    // Positions are not taken in source order: index 5 feeds abn, index 6 feeds
                    // the fourth address line, and the Insert argument order differs again.
                    var addLine4 = addressStrings[6];
                    var city = addressStrings[7];
                    var state = addressStrings[8];
                    var postCode = addressStrings[9];
                    var phone = addressStrings[11];
                    var fax = addressStrings[12];
                    var country = addressStrings[10];
                    var abn = addressStrings[5];

                    _addressTableAdapter.Insert(id, 
                        proxyName, 
                        department, 
                        addLine1, 
                        addLine2, 
                        addLine3, 
                        addLine4, 
                        city, 
                        state, 
                        postCode, 
                        phone, 
                        fax, 
                        country, 
                        abn);
                    
                    rowsMigrated++;
                   
                    // The count is 1-based, so after the first row the reported item number is 1.
                    EventDetails.CurrentStepItemNumber = rowsMigrated;
                    UpgraderStatusChanged();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base step is disposed before the adapter, and the adapter is released only on a
            // disposing call.
            base.Dispose(disposing);
            if (disposing)
            {
                _addressTableAdapter.Dispose();
            }
        }
    }
}
