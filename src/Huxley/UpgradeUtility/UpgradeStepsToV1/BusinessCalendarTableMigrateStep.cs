/*
 * Migrates business-calendar rows from a PRM table into the destination database. For each source
 * row, a holiday bitmap becomes one calendar-day record per day of that row's year. Up to twelve
 * monthly text entries, found through an optional record id in the alpha data table, become events
 * dated on the first of each month. Both adapters share the base step's destination connection and
 * are disposed with the step.
 */
using System;
using System.Collections;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    class BusinessCalendarTableMigrateStep : MigrateStep
    {
        #region Private (interface)
        private readonly DataSets.CalendarEventDataSetTableAdapters.CalendarEventTableAdapter _calendarEventTableAdapter;
        private readonly DataSets.CalendarDayDataSetTableAdapters.CalendarDayTableAdapter _calendarDayTableAdapter;

        private const string IMP_DATES = "impDates";
        private const string YEAR_STR = "year";
        private const string HOLIDAY_BIN = "holidays[46]";
        #endregion

        #region Constructor (interface)
        /// <summary>
        /// The base constructor runs before this body, so DestDbCeConnection is already available
        /// when both adapters are bound to it.
        /// </summary>
        public BusinessCalendarTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _calendarEventTableAdapter = new DataSets.CalendarEventDataSetTableAdapters.CalendarEventTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            _calendarDayTableAdapter = new DataSets.CalendarDayDataSetTableAdapters.CalendarDayTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            EventDetails.StepDescription = "Business Calendar";
        }
        #endregion

        #region Overrides of MigrateStep class
        protected override void Migrate()
        {
            int index = 0;
            AlphaFileDataSet.AlphaFileDataTable alphaTable = AlphaDataTable;

            foreach (PrmDataRow prmRow in PrmTableAccessor.DataRows)
            {
                // A null id means the row has no monthly text, so no events are written for it.
                int? recordId = (int?)prmRow[IMP_DATES];
                short year = (short)prmRow[YEAR_STR];
                byte[] holidays = (byte[])prmRow[HOLIDAY_BIN];

                // Empty defaults mean that a null id, or an id with no matching alpha row, leaves
                // every month to be skipped by the IsNullOrEmpty test below.
                string[] recordDateStrings = new[]{String.Empty, String.Empty, String.Empty, String.Empty,
                                                   String.Empty, String.Empty, String.Empty, String.Empty,
                                                   String.Empty, String.Empty, String.Empty, String.Empty};

                if (recordId.HasValue)
                {
                    AlphaFileDataSet.AlphaFileRow alphaRow = alphaTable.FindByRecordID(recordId.Value);
                    if (alphaRow != null)
                    {
                        recordDateStrings[0] = alphaRow.AlphaInfo01;
                        recordDateStrings[1] = alphaRow.AlphaInfo02;
                        recordDateStrings[2] = alphaRow.AlphaInfo03;
                        recordDateStrings[3] = alphaRow.AlphaInfo04;
                        recordDateStrings[4] = alphaRow.AlphaInfo05;
                        recordDateStrings[5] = alphaRow.AlphaInfo06;
                        recordDateStrings[6] = alphaRow.AlphaInfo07;
                        recordDateStrings[7] = alphaRow.AlphaInfo08;
                        recordDateStrings[8] = alphaRow.AlphaInfo09;
                        recordDateStrings[9] = alphaRow.AlphaInfo10;
                        recordDateStrings[10] = alphaRow.AlphaInfo11;
                        recordDateStrings[11] = alphaRow.AlphaInfo12;
                    }
                }

                //http://stackoverflow.com/questions/4220603/bitarray-to-byte-and-back-again
                var bitArr = new BitArray(holidays);
                // BitArray numbers bits least significant first within each byte, so bit i is bit
                // i % 8 of byte i / 8 and is the day offset from 1 January; e.g. i = 9 is bit 1 of
                // byte 1 and maps to 10 January.
                var bitArrayLength = bitArr.Length;
                for (int i = 0; i < bitArrayLength; i++)
                {
                    var date = new DateTime(year, 1, 1);
                    date = date.AddDays(i);
                    // A set bit marks a holiday, so that day is stored as a non-business day.
                    bool isBusinessDay = !bitArr[i];
                    // The bitmap can hold more bits than the year has days. Offsets past 31
                    // December roll into the next year and are dropped; e.g. in a non-leap year i
                    // = 365 gives 1 January of the following year.
                    if (year == date.Year)
                    {
                        _calendarDayTableAdapter.Insert(date, isBusinessDay);
                    }
                }

                for (int i = 0; i < 12; i++)
                {
                    if (!String.IsNullOrEmpty(recordDateStrings[i]))
                    {
                        // Slot i holds the text for month i + 1, so slot 0 becomes an event on 1
                        // January and slot 11 an event on 1 December.
                        var recordDate = new DateTime(year, i+1, 1);
                        _calendarEventTableAdapter.Insert(recordDate, recordDateStrings[i], false);
                    }
                }

                index++;
                // Progress is reported once per source row, after that row's days and events are
                // inserted.
                EventDetails.CurrentStepItemNumber = index;
                UpgraderStatusChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Base resources are released first; the two adapters this step created are disposed
            // only when disposing is true.
            base.Dispose(disposing);
            if (disposing)
            {
                _calendarEventTableAdapter.Dispose();
                _calendarDayTableAdapter.Dispose();
            }
        }
        #endregion
    }
}
