/*
 * Copies each category row from the legacy PRM table into the destination Category table and keeps
 * the source record ID. For each row, the job number is read from a byte field and trimmed, and
 * the inactive flag is turned from a short into a bool. The description and note come from the
 * first two fields of the shared alpha table row that descPtr points to. All inserts share one
 * AutoIdentityInsertEnabler scope, and progress is reported after each row.
 */
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using System;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CategoryDataSetTableAdapters;
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Class that handles the migration of the Category Table
    /// </summary>
    internal class CategoryTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Bound to the destination connection in the constructor and disposed only in
        /// Dispose(true).
        /// </summary>
        private readonly CategoryTableAdapter _categoryTableAdapter;

        private const String DESC_PTR = "descPtr";
        private const String JOB_NUMBER16 = "jobNumber[16]";
        private const String IS_INACTIVE = "isInactive";

        public CategoryTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _categoryTableAdapter = new CategoryTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = ("Category Table");
        }

        protected override void Migrate()
        {
            // Progress restarts at zero, so the count reported after each row equals the number of
            // rows inserted so far.
            base.EventDetails.CurrentStepItemNumber = 0;

            var currentAlphaTable = MigrateStep.AlphaDataTable;

            using (new AutoIdentityInsertEnabler(_categoryTableAdapter.Adapter.TableMappings[0].DataSetTable, DestDbCeConnection))
            {
                foreach (PrmDataRow prmDataRow in PrmTableAccessor.DataRows)
                {
                    int recordId = (int)prmDataRow[REC_ID];
                    Nullable<int> alphaPtr = (Nullable<int>)prmDataRow[DESC_PTR];
                    string number = PrmDataUtility.ByteArrayToString((byte[])prmDataRow[JOB_NUMBER16]);
                    // Any nonzero value becomes true, so 0 gives false and 1 or -1 gives true.
                    bool isInactive = Convert.ToBoolean((short)prmDataRow[IS_INACTIVE]);

                    number = number.Trim();

                    string description = String.Empty;
                    string note = String.Empty;  //3.0 only has 2 lines of desc ( line 2 is the free field )

                    // With no pointer, or with a pointer that matches no alpha row, the category
                    // is still inserted with an empty description and note.
                    if (alphaPtr.HasValue)
                    {
                        var alphaRow = currentAlphaTable.FindByRecordID(alphaPtr.Value);
                        if (alphaRow != null)
                        {
                            description = alphaRow.AlphaInfo01;
                            note = alphaRow.AlphaInfo02;
                        }
                    }

                    _categoryTableAdapter.Insert(recordId, description, note, number, isInactive);

                    base.EventDetails.CurrentStepItemNumber++;
                    this.UpgraderStatusChanged();
                }
            }
        }

        #region IDisposable Override

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _categoryTableAdapter.Dispose();
            }
        }

        #endregion
    }
}
