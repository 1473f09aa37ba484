/*
 * Copies each legacy PRM row into the destination Employment Classification table, keeping the
 * source record ID and the textInfo[V] text with trailing null characters removed. All inserts
 * share one AutoIdentityInsertEnabler scope, and progress is reported after every row.
 */
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using System;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmploymentClassificationDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Class that handles the migration of the Employee Classification Table
    /// </summary>
    internal class CommentsAndShippingTableMigratorStep : MigrateStep
    {
        private readonly EmploymentClassificationTableAdapter _empClassTableAdapter;

        private const String DESC = "textInfo[V]";
                
        public CommentsAndShippingTableMigratorStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _empClassTableAdapter = new EmploymentClassificationTableAdapter {Connection = DestDbCeConnection};
            EventDetails.StepDescription = "Employee Classification Table";
        }

        protected override void Migrate()
        {
            // Local row counter that sets CurrentStepItemNumber after each insert, so the first
            // row reports 1.
            var step = 0;
         
            using (new AutoIdentityInsertEnabler(_empClassTableAdapter.Adapter.TableMappings[0].DataSetTable, DestDbCeConnection))
            {

                foreach (PrmDataRow prmDataRow in PrmTableAccessor.DataRows)
                {
                    int recordId = (int)prmDataRow[REC_ID];
                    string description = ((string)prmDataRow[DESC]);
                    // TrimEnd('\0') strips only trailing null padding, so "Manager\0\0" becomes
                    // "Manager" and leading or inner characters stay.
                    _empClassTableAdapter.Insert(recordId, description.TrimEnd('\0'));
                    step++;
                    EventDetails.CurrentStepItemNumber = step;
                    this.UpgraderStatusChanged();
                }
            }
        }

 

        #region IDisposable Override

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first, and the adapter is disposed only on an explicit Dispose,
            // not on the finalizer path.
            base.Dispose(disposing);

            if (disposing)
            {
                _empClassTableAdapter.Dispose();
            }
        }

        #endregion

    }
}
