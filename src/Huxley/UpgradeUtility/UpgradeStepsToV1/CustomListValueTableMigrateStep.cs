/*
 * Copies custom list values from the legacy PRM table into the destination custom list table,
 * keeping each legacy record id as the new row's key. The constructor binds the adapter to the
 * destination connection. Migrate translates each row's legacy record-type code into a list type
 * number from 1 to 15 and inserts the id, list type and description. Rows whose code is not a
 * custom list code are skipped. Every row still advances the UI progress counter.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListValueDataSetTableAdapters;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Custom list table migration step
    /// </summary>
    internal class CustomListValueTableMigrateStep : MigrateStep
    {
        #region Constants and Readonlies

        /// <summary>
        /// Created in the constructor on the destination connection, used by every insert in
        /// Migrate and disposed in Dispose.
        /// </summary>
        private readonly CustomListValueTableAdapter _customListValueTableAdapter;

        //PRM Column Names
        private const string DESC = "textInfo[V]";

        /// <summary>
        /// Legacy record-type codes run from 110 to 124 in a single block. Each is cast to short so
        /// it can key the lookup dictionary in Migrate.
        /// </summary>
        private enum CustomListValueType
        {
            Itemlist1Type = 110,
            Itemlist2Type = 111,
            Itemlist3Type = 112,
            Custlist1Type = 113,
            Custlist2Type = 114,
            Custlist3Type = 115,
            Vendlist1Type = 116,
            Vendlist2Type = 117,
            Vendlist3Type = 118,
            Emplist1Type = 119,
            Emplist2Type = 120,
            Emplist3Type = 121,
            Perslist1Type = 122,
            Perslist2Type = 123,
            Perslist3Type = 124
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the CustomListValueTableMigrateStep class.
        /// </summary>
        /// <param name="tableAccessor"></param>
        /// <param name="repositoryDetails"></param>
        /// <param name="stepNumber"></param>
        public CustomListValueTableMigrateStep(PrmTableDataAccessor tableAccessor,
                                           IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _customListValueTableAdapter = new CustomListValueTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            // Sets the step description for the UI
            EventDetails.StepDescription = "Custom List Table";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the code-to-list-type map, then inserts one destination row per matching source
        /// row, all inside one identity-insert scope.
        /// </summary>
        protected override void Migrate()
        {
            int count = 0;

            //Get the Table name and column name for identity insert
            string dataTable = _customListValueTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Map custom list types from Legacy to v1
            var customListTypeAssociation = new Dictionary<short, int>
                {
                    { (short)CustomListValueType.Itemlist1Type, 1 },
                    { (short)CustomListValueType.Itemlist2Type, 2 },
                    { (short)CustomListValueType.Itemlist3Type, 3 },
                    { (short)CustomListValueType.Custlist1Type, 4 },
                    { (short)CustomListValueType.Custlist2Type, 5 },
                    { (short)CustomListValueType.Custlist3Type, 6 },
                    { (short)CustomListValueType.Vendlist1Type, 7 },
                    { (short)CustomListValueType.Vendlist2Type, 8 },
                    { (short)CustomListValueType.Vendlist3Type, 9 },
                    { (short)CustomListValueType.Emplist1Type, 10 },
                    { (short)CustomListValueType.Emplist2Type, 11 },
                    { (short)CustomListValueType.Emplist3Type, 12 },
                    { (short)CustomListValueType.Perslist1Type, 13 },
                    { (short)CustomListValueType.Perslist2Type, 14 },
                    { (short)CustomListValueType.Perslist3Type, 15 }
                };

            // The enabler takes the table name from the adapter's first table mapping and wraps
            // every insert. The explicit REC_ID values passed to Insert are written inside its
            // scope.
            using (var autoId = new AutoIdentityInsertEnabler(dataTable, DestDbCeConnection))
            {
                foreach (PrmDataRow row in PrmTableAccessor.DataRows)
                {
                    // This is an unboxing cast, so the REC_TYPE value must be a boxed short or an
                    // InvalidCastException is thrown.
                    var associatedListTypeKey = (short)row[REC_TYPE];

                    // A code outside the fifteen mapped values is skipped without a warning.
                    if (customListTypeAssociation.ContainsKey(associatedListTypeKey))
                    {
                        var id = (int)row[REC_ID];
                        // For example, code 113 (Custlist1Type) maps to list type 4, and code 122
                        // (Perslist1Type) maps to 13.
                        var customListType = customListTypeAssociation[associatedListTypeKey];
                        var description = (string)row[DESC];

                        // The PRM text field is NUL-padded, so trailing '\0' characters are
                        // trimmed. For example, "Red\0\0\0" is stored as "Red".
                        _customListValueTableAdapter.Insert(id, customListType, description.TrimEnd('\0'));
                    }
                    // The counter advances for skipped rows too, so progress reaches the total
                    // source row count.
                    count++;
                    EventDetails.CurrentStepItemNumber = count;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// The base class is disposed first, then the adapter owned by this step.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _customListValueTableAdapter.Dispose();
            }
        }

        #endregion
    }
}
