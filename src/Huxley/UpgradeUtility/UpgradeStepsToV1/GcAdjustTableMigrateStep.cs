/*
 * Copies every row read through PrmTableAccessor into the destination GcAdjust table using a typed
 * table adapter that shares the step's destination connection. The whole loop runs inside one
 * AutoIdentityInsertEnabler scope opened on the adapter's first mapped table, and each row's
 * record ID is passed to the insert as its first argument. Each row yields a description pointer,
 * record ID, record type, card pointer, year and 28 adjustment values; the adjustment values are
 * unboxed as decimal and converted to double. After each insert the step raises its item counter
 * and signals a status change, and disposal releases the base resources before the adapter.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.GcAdjustDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// REC_ID, REC_TYPE, PrmTableAccessor, DestDbCeConnection, EventDetails and
    /// UpgraderStatusChanged are not declared here and are used as provided by MigrateStep.
    /// </summary>
    internal class GcAdjustTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Created in the constructor on the destination connection; this step owns it and disposes
        /// it in Dispose.
        /// </summary>
        private readonly GcAdjustTableAdapter _gcAdjustTableAdapter;

        /// <summary>
        /// Source column keys, looked up by exact string in each PRM row, so the "(n)" index suffix
        /// of the 28 adjustment columns (0 to 27) must match the reader's column names.
        /// </summary>
        private const string CARD_PTR = "cardPtr";
        private const string THE_YEAR = "theYear";
        private const string GC_BOX_ADJUST_0 = "gcBoxAdjust(0)";
        private const string GC_BOX_ADJUST_1 = "gcBoxAdjust(1)";
        private const string GC_BOX_ADJUST_2 = "gcBoxAdjust(2)";
        private const string GC_BOX_ADJUST_3 = "gcBoxAdjust(3)";
        private const string GC_BOX_ADJUST_4 = "gcBoxAdjust(4)";
        private const string GC_BOX_ADJUST_5 = "gcBoxAdjust(5)";
        private const string GC_BOX_ADJUST_6 = "gcBoxAdjust(6)";
        private const string GC_BOX_ADJUST_7 = "gcBoxAdjust(7)";
        private const string GC_BOX_ADJUST_8 = "gcBoxAdjust(8)";
        private const string GC_BOX_ADJUST_9 = "gcBoxAdjust(9)";
        private const string GC_BOX_ADJUST_10 = "gcBoxAdjust(10)";
        private const string GC_BOX_ADJUST_11 = "gcBoxAdjust(11)";
        private const string GC_BOX_ADJUST_12 = "gcBoxAdjust(12)";
        private const string GC_BOX_ADJUST_13 = "gcBoxAdjust(13)";
        private const string GC_BOX_ADJUST_14 = "gcBoxAdjust(14)";
        private const string GC_BOX_ADJUST_15 = "gcBoxAdjust(15)";
        private const string GC_BOX_ADJUST_16 = "gcBoxAdjust(16)";
        private const string GC_BOX_ADJUST_17 = "gcBoxAdjust(17)";
        private const string GC_BOX_ADJUST_18 = "gcBoxAdjust(18)";
        private const string GC_BOX_ADJUST_19 = "gcBoxAdjust(19)";
        private const string GC_BOX_ADJUST_20 = "gcBoxAdjust(20)";
        private const string GC_BOX_ADJUST_21 = "gcBoxAdjust(21)";
        private const string GC_BOX_ADJUST_22 = "gcBoxAdjust(22)";
        private const string GC_BOX_ADJUST_23 = "gcBoxAdjust(23)";
        private const string GC_BOX_ADJUST_24 = "gcBoxAdjust(24)";
        private const string GC_BOX_ADJUST_25 = "gcBoxAdjust(25)";
        private const string GC_BOX_ADJUST_26 = "gcBoxAdjust(26)";
        private const string GC_BOX_ADJUST_27 = "gcBoxAdjust(27)";
        private const string DESC_PTR = "descPtr";

        public GcAdjustTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // Binding the adapter to DestDbCeConnection lets its inserts share the connection that
            // the identity-insert scope below is opened on.
            _gcAdjustTableAdapter = new GcAdjustTableAdapter
            {
                Connection = DestDbCeConnection
            };

            // Label reported with every progress event from this step.
            EventDetails.StepDescription = "Gp Certificates Table";
        }

        protected override void Migrate()
        {
            // Counts rows inserted so far; it is incremented before being published, so the first
            // reported item number is 1.
            var rowCount = 0;

            // Opened once around the whole loop, so the scope is disposed after the last row or as
            // soon as a cast or insert throws.
            using (var ies = new AutoIdentityInsertEnabler(_gcAdjustTableAdapter.Adapter.TableMappings[0].DataSetTable, DestDbCeConnection))
            {
                foreach (var row in PrmTableAccessor.DataRows)
                {
                    // Each cast unboxes, so the cell must hold exactly that type: a boxed short in
                    // descPtr, for example, throws InvalidCastException rather than widening. Only
                    // cardPtr, cast to int?, accepts a null cell value.
                    var descPtr = (int) row[DESC_PTR];
                    var recordId = (int) row[REC_ID];
                    var recType = (short) row[REC_TYPE];
                    var cardPtr = (int?) row[CARD_PTR];
                    var theYear = (short) row[THE_YEAR];
                    // The cell must hold a boxed decimal; it is unboxed first and then converted
                    // to double, which keeps only about 15 to 17 significant digits.
                    var gcBoxAdjust0 = (double)(decimal)row[GC_BOX_ADJUST_0];
                    var gcBoxAdjust1 = (double)(decimal)row[GC_BOX_ADJUST_1];
                    var gcBoxAdjust2 = (double)(decimal)row[GC_BOX_ADJUST_2];
                    var gcBoxAdjust3 = (double)(decimal)row[GC_BOX_ADJUST_3];
                    var gcBoxAdjust4 = (double)(decimal)row[GC_BOX_ADJUST_4];
                    var gcBoxAdjust5 = (double)(decimal)row[GC_BOX_ADJUST_5];
                    var gcBoxAdjust6 = (double)(decimal)row[GC_BOX_ADJUST_6];
                    var gcBoxAdjust7 = (double)(decimal)row[GC_BOX_ADJUST_7];
                    var gcBoxAdjust8 = (double)(decimal)row[GC_BOX_ADJUST_8];
                    var gcBoxAdjust9 = (double)(decimal)row[GC_BOX_ADJUST_9];
                    var gcBoxAdjust10 = (double)(decimal)row[GC_BOX_ADJUST_10];
                    var gcBoxAdjust11 = (double)(decimal)row[GC_BOX_ADJUST_11];
                    var gcBoxAdjust12 = (double)(decimal)row[GC_BOX_ADJUST_12];
                    var gcBoxAdjust13 = (double)(decimal)row[GC_BOX_ADJUST_13];
                    var gcBoxAdjust14 = (double)(decimal)row[GC_BOX_ADJUST_14];
                    var gcBoxAdjust15 = (double)(decimal)row[GC_BOX_ADJUST_15];
                    var gcBoxAdjust16 = (double)(decimal)row[GC_BOX_ADJUST_16];
                    var gcBoxAdjust17 = (double)(decimal)row[GC_BOX_ADJUST_17];
                    var gcBoxAdjust18 = (double)(decimal)row[GC_BOX_ADJUST_18];
                    var gcBoxAdjust19 = (double)(decimal)row[GC_BOX_ADJUST_19];
                    var gcBoxAdjust20 = (double)(decimal)row[GC_BOX_ADJUST_20];
                    var gcBoxAdjust21 = (double)(decimal)row[GC_BOX_ADJUST_21];
                    var gcBoxAdjust22 = (double)(decimal)row[GC_BOX_ADJUST_22];
                    var gcBoxAdjust23 = (double)(decimal)row[GC_BOX_ADJUST_23];
                    var gcBoxAdjust24 = (double)(decimal)row[GC_BOX_ADJUST_24];
                    var gcBoxAdjust25 = (double)(decimal)row[GC_BOX_ADJUST_25];
                    var gcBoxAdjust26 = (double)(decimal)row[GC_BOX_ADJUST_26];
                    var gcBoxAdjust27 = (double)(decimal)row[GC_BOX_ADJUST_27];

                    // Arguments follow the adapter's Insert signature, so descPtr goes last even
                    // though it is read first; reordering the list would put values in the wrong
                    // columns without any compile error, since most are doubles.
                    _gcAdjustTableAdapter.Insert(recordId, recType, cardPtr, theYear, gcBoxAdjust0, gcBoxAdjust1, gcBoxAdjust2, gcBoxAdjust3, gcBoxAdjust4, gcBoxAdjust5, gcBoxAdjust6, gcBoxAdjust7, gcBoxAdjust8, gcBoxAdjust9, gcBoxAdjust10, gcBoxAdjust11, gcBoxAdjust12, gcBoxAdjust13, gcBoxAdjust14, gcBoxAdjust15, gcBoxAdjust16, gcBoxAdjust17, gcBoxAdjust18, gcBoxAdjust19, gcBoxAdjust20, gcBoxAdjust21, gcBoxAdjust22, gcBoxAdjust23, gcBoxAdjust24, gcBoxAdjust25, gcBoxAdjust26, gcBoxAdjust27, descPtr);

                    rowCount++;
                    // After the third row, for example, CurrentStepItemNumber is 3 when the status
                    // change is raised.
                    EventDetails.CurrentStepItemNumber = rowCount;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// The base is disposed first; the adapter is released only on an explicit Dispose, not on
        /// the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _gcAdjustTableAdapter.Dispose();
            }
        }
    }
}
