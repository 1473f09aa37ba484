/*
 * Copies every row of a legacy shipping method table into the destination ShippingMethod table,
 * keeping each legacy record ID as the new key. The constructor binds a table adapter to the
 * destination connection. Migrate then inserts the rows one by one inside an identity-insert scope
 * and reports progress after each insert. Dispose releases the adapter after the base step.
 */
using Huxley.VersionIndependent.PrmReader;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ShippingMethodTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Bound to DestDbCeConnection in the constructor, so every insert goes to the destination
        /// database. It is disposed only on the disposing path.
        /// </summary>
        private readonly DataSets.ShippingMethodDataSetTableAdapters.ShippingMethodTableAdapter
            _shippingMethodTableAdapter;

        private const string DESC = "textInfo[V]";

        public ShippingMethodTableMigrateStep(PrmTableDataAccessor tableAccessor,
            IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _shippingMethodTableAdapter =
                new DataSets.ShippingMethodDataSetTableAdapters.ShippingMethodTableAdapter {Connection = DestDbCeConnection};

            EventDetails.StepDescription = "Shipping Method Table";
        }

        protected override void Migrate()
        {
            var recordsUpdated = 0;

            //eventhough the recordID data setting is set to true, we needed the below to insert records with the ID

            using (new AutoIdentityInsertEnabler(_shippingMethodTableAdapter.Adapter.TableMappings[0].DataSetTable,
                DestDbCeConnection))
            {
                foreach (var row in PrmTableAccessor.DataRows)
                {
                    var recordId = (int) row[REC_ID];
                    var desc = (string) row[DESC];

                    // Trailing nul characters are stripped from the fixed-width legacy text, so
                    // "Courier\0\0" is stored as "Courier".
                    _shippingMethodTableAdapter.Insert(recordId, desc.TrimEnd('\0'));
                    recordsUpdated++;
                    // The counter holds the number of rows inserted so far, and
                    // UpgraderStatusChanged is raised once per row.
                    EventDetails.CurrentStepItemNumber = recordsUpdated;
                    UpgraderStatusChanged();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _shippingMethodTableAdapter.Dispose();
            }
        }
    }
}
