/*
 * Seeds the UnitOfMeasure table with two fixed rows, record 1 QTY and record 2 HRS. InitialiseStep
 * builds them with a SELECT against the destination database, keeps them in dataRows and returns
 * their count as the progress total. ProcessStep must run after it and inserts each row with its
 * explicit RecordID inside an AutoIdentityInsertEnabler scope. The table adapter is created with
 * the step and disposed with it.
 */
using System;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.UnitOfMeasureDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class UnitOfMeasurePostMigrateStep : UpgradeStep
    {
        private readonly UnitOfMeasureTableAdapter _unitOfMeasureTableAdapter;
        /// <summary>
        /// Set only by InitialiseStep; running ProcessStep first would iterate a null array and
        /// throw.
        /// </summary>
        private DataRow[] dataRows;

        public UnitOfMeasurePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "UnitOfMeasure table";

            _unitOfMeasureTableAdapter = new UnitOfMeasureTableAdapter { Connection = DestDbCeConnection };
        }

        #region Initialise Step

        public override int InitialiseStep()
        {
            var selectStatement = @"select 1 as RecordID, 'QTY' as Name union all select 2 as RecordID, 'HRS' as Name";
            var data = GetData(DestDbCeConnection, selectStatement);

            dataRows = data.Tables[0].Select();

            return dataRows.ToList().Count;
        }

        #endregion

        protected override void ProcessStep()
        {
            int recordCounter = 0;

            var tableAdapter = _unitOfMeasureTableAdapter.Adapter;
            var dataSetTable = tableAdapter.TableMappings[0].DataSetTable;

            foreach (var rowData in dataRows)
            {
                // Unboxing casts: RecordID must come back from the SELECT as an int and Name as a
                // string.
                var extraCharacter = (int)rowData["RecordID"];
                var extraCharacterOption = (string)rowData["Name"];

                // A new scope per row, disposed right after that row's insert.
                using (new AutoIdentityInsertEnabler(dataSetTable, DestDbCeConnection))
                {
                    // TrimEnd(Char.MinValue) strips trailing '\0' characters from the name before
                    // it is stored.
                    _unitOfMeasureTableAdapter.Insert(extraCharacter, extraCharacterOption.TrimEnd(Char.MinValue));
                }

                recordCounter++;
                EventDetails.CurrentStepItemNumber = recordCounter;
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// The base is disposed first. The adapter is released only on an explicit Dispose, not
        /// when disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing) { return; }

            _unitOfMeasureTableAdapter.Dispose();
        }
    }
}
