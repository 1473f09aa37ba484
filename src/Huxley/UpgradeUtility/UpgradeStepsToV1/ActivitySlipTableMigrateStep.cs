/*
 * Copies legacy slip records from the PRM table accessor into the version 1 ActivitySlip and
 * TimesheetEntry tables, one source row at a time. Migrate first reads the destination's decimal
 * precision and scale for the amount columns. For each row it then shortens long slip numbers into
 * unique eight-character ones, clamps out-of-range dates and decimals to limits with a warning,
 * pulls text from the alpha table, and routes the row by record type. Rows that carry a cash
 * pointer are also recorded in shared cash-event maps on UpgradeVersionLegacyToV1Helper, and its
 * payroll category map is read to vet categories. Warnings go to UpgradeLogging, and progress is
 * reported after every source row.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;

#endregion

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ActivitySlipTableMigrateStep : MigrateStep
    {
        /// <summary>
        /// Raw payStatus values are cast straight to this enum, so the member order fixes the
        /// numbers: Pay is 0, DontPay is 1 and AlreadyPaid is 2.
        /// </summary>
        private enum PayEmployeeStatus
        {
            Pay,
            DontPay,
            AlreadyPaid
        }

        /// <summary>
        /// Cast from the low four bits of the sf bit array, so the declared order fixes the values:
        /// Unselected is 0 and Paid is 3.
        /// </summary>
        private enum TimesheetPayrollStatus
        {
            Unselected,
            Selected,
            ReadyToPay,
            Paid
        }

        private const string BILLING_UNITS = "billingUnits";
        private const string ACTIVITY_RATE = "activityRate";
        private const string ADJUSTMENT = "adjustment";
        private const string ALREADY_BILLED = "alreadyBilled";
        private const string ADJUST_DOLLARS = "adjustDollars";
        private const string BILLED_DOLLARS = "billedDollars";
        private const string CARDPTR = "cardPtr";
        private const string CUSTPTR = "custPtr";
        private const string ACTIVITYPTR = "activityPtr";
        private const string JOBPTR = "jobPtr";
        private const string STARTTIME = "startTime";
        private const string DURATION = "duration";
        private const string STOPTIME = "stopTime";
        private const string SLIP_ALPHA_INFO = "slipAlphaInfo";
        private const string SLIP_DATE = "slipDate";
        private const string PAY_STATUS = "payStatus";
        private const string SLIP_NUMBER10 = "slipNumber[10]";
        private const string SF = "sf";
        private const string PAYROLL_CATEGORY = "payrollCategory";
        private const string CASHPTR = "cashPtr";
        /// <summary>
        /// Record type of rows written to ActivitySlip. Rows of TIMESLIPRECTYPE go to
        /// TimesheetEntry, and rows of any other type are counted for progress but not inserted.
        /// </summary>
        private const short SLIPRECTYPE = 59;
        private const short TIMESLIPRECTYPE = 220;
        /// <summary>
        /// Subtracted from raw non-zero start and stop times before they are turned into seconds
        /// past the slip date.
        /// </summary>
        private const int TIME_ADJUST = 2082844800;
        private readonly DataSets.ActivitySlipDataSetTableAdapters.ActivitySlipTableAdapter _activitySlipTableAdapter;
        private readonly DataSets.TimeSheetEntryDataSetTableAdapters.TimesheetEntryTableAdapter _timesheetEntryTableAdapter;
        private string _activitySlipTableName = string.Empty;
        
        private string _timesheetEntryTableName = string.Empty;

        /// <summary>
        /// Both table adapters are bound to the base class's destination connection, so their
        /// inserts run on that same connection.
        /// </summary>
        public ActivitySlipTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _activitySlipTableAdapter = new DataSets.ActivitySlipDataSetTableAdapters.ActivitySlipTableAdapter
                                            {
                                                Connection = DestDbCeConnection
                                            };

            _timesheetEntryTableAdapter = new DataSets.TimeSheetEntryDataSetTableAdapters.TimesheetEntryTableAdapter
                                              {
                                                  Connection = DestDbCeConnection
                                              };

            EventDetails.StepDescription = "Activity Slip Table";
        }

        protected override void Migrate()
        {
            int itemNumber = 0;
            // The destination table names are taken from each adapter's first table mapping. They
            // are used to look up column precision and to scope the identity-insert helper.
            _activitySlipTableName = _activitySlipTableAdapter.Adapter.TableMappings[0].DataSetTable;
            _timesheetEntryTableName = _timesheetEntryTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var alphaTable = AlphaDataTable;
            // The shared precision map is cleared so that entries left from an earlier step cannot
            // affect the range checks below.
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();

            var decimalColTableNames = new Dictionary<string, string>();
            string[] colNames = new[] { "UnitCount", "AdjustmentCount", "AlreadyBilledCount", "Rate", "AdjustmentAmount", "AlreadyBilledAmount", "HoursPaidAmount" };
            foreach (var colName in colNames)
            {
                // Loads the precision and scale of each destination column into UpgradeLogging.
                // The "table-column" key built next is what ValidateDecimalRange is later called
                // with.
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, _activitySlipTableName, colName);
                var tableColName = string.Format("{0}-{1}", _activitySlipTableName, colName);
                decimalColTableNames.Add(colName, tableColName);
            }

            // Collects every slip number that has been accepted so far, including short numbers
            // that kept their original value, so shortened numbers are not given a value already
            // used by an earlier row.
            var slipNumbers = new List<string>();
            foreach (PrmDataRow row in PrmTableAccessor.DataRows)
            {
                int recordId = (int)row[REC_ID];
                short recType = (short)row[REC_TYPE];
                int? cashId = (int?)row[CASHPTR];
                var cardId = (int)row[CARDPTR];
                var slipNumber = PrmDataUtility.ByteArrayToString((byte[])row[SLIP_NUMBER10]).Trim();
                // A slip number longer than eight characters keeps its first five characters,
                // followed by "_" and a two-character base-62 suffix. For example, "ABCDEFGHIJ"
                // first tries "ABCDE_00". If that value is taken, it tries "ABCDE_01", and so on.
                if (slipNumber.Length > 8)
                {
                    var identifier = 0;
                    var newIdentifier = string.Format("{0}_{1}{2}",
                        slipNumber.Remove(5),
                        "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ElementAtOrDefault(identifier),
                        "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ElementAtOrDefault(identifier));
                    while (slipNumbers.Contains(newIdentifier))
                    {
                        identifier++;
                        // The counter is split into two base-62 digits. For example, identifier 63
                        // gives column 1 and row2 1, so the suffix is "_11", and identifier 62
                        // gives "_10".
                        int column = identifier / 62;
                        int row2 = identifier % 62;
                        newIdentifier = string.Format("{0}_{1}{2}",
                            slipNumber.Remove(5),
                            "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ElementAtOrDefault(column),
                            "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ElementAtOrDefault(row2));
                    }

                    UpgradeLogging.WarningList.Add((string.Format(
                        "ActivitySlip: {0} identifier is more than 8 letter. Set to {1} from {2}.", recordId, newIdentifier,
                        slipNumber)));
                    slipNumber = newIdentifier;
                }

                // The number is recorded before the date check, so rows skipped for having no date
                // still reserve their slip number.
                slipNumbers.Add(slipNumber);

                // A row with no slip date is not inserted anywhere. It is still counted, and
                // progress is reported, so the item count keeps matching the number of source
                // rows.
                if (!((DateTime?)row[SLIP_DATE]).HasValue)
                {
                    // Don't process no slip dated records
                    itemNumber++;
                    EventDetails.CurrentStepItemNumber = itemNumber;
                    UpgraderStatusChanged();
                    continue;
                }

                var slipDate = (DateTime)row[SLIP_DATE];
                // A date that fails the limit check is replaced with UpgradeLogging.DateMin. The
                // row is still migrated and a warning is logged.
                if (!UpgradeLogging.ValidateDateTimeLimit(slipDate))
                {
                    slipDate = UpgradeLogging.DateMin;
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " slipDate is out of range. Set to 1Jan1753.");
                }

                var customerId = (int?)row[CUSTPTR];
                int? tempActivityId = (int?)row[ACTIVITYPTR];
                // A missing activity pointer falls back to activity ID 1 rather than leaving the
                // column null.
                var activityId = tempActivityId ?? 1;
                var numHrs = (decimal)row[BILLING_UNITS];
                var externalSlipNumber = string.Empty;
                var adjustment = (decimal)row[ADJUSTMENT];
                var alreadyBilled = (decimal)row[ALREADY_BILLED];
                var activityRate = (decimal)row[ACTIVITY_RATE];
                var adjustmentDollars = (decimal)row[ADJUST_DOLLARS];
                var alreadyBilledDollars = (decimal)row[BILLED_DOLLARS];
                var startTime = (int?)row[STARTTIME];
                DateTime? slipDateTimeStart = default(DateTime?);
                // A null or zero start time leaves slipDateTimeStart null. For example, a raw
                // value of TIME_ADJUST + 3600 becomes 3600 seconds, which is slipDate plus one
                // hour. That result is then moved back 24 years and checked against the date
                // limit.
                if (startTime.HasValue && startTime.Value != 0)
                {
                    // Time fields in tables are set to 0 if no time entered
                    // non zero times need to be combined with a date field
                    startTime = startTime - TIME_ADJUST;
                    var slipTimeStart = new TimeSpan(0, 0, 0, startTime.Value);
                    slipDateTimeStart = slipDate.Add(slipTimeStart);
                    slipDateTimeStart = slipDateTimeStart.Value.AddYears(-24);
                    if (!UpgradeLogging.ValidateDateTimeLimit(slipDateTimeStart.Value))
                    {
                        slipDateTimeStart = UpgradeLogging.DateMin;
                        UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " startTime is out of range. Set to 1Jan1753.");
                    }
                }

                var stopTime = (int?)row[STOPTIME];
                DateTime? slipDateTimeEnd = default(DateTime?);
                // Stop times follow the same path as start times: a null or zero value leaves the
                // end time null, and any other value is offset, added to the slip date, moved back
                // 24 years and clamped.
                if (stopTime.HasValue && stopTime.Value != 0)
                {
                    // Time fields in tables are set to 0 if no time entered
                    // non zero times need to be combined with a date field
                    stopTime = stopTime - TIME_ADJUST;
                    var slipTimeEnd = new TimeSpan(0, 0, 0, stopTime.Value);
                    slipDateTimeEnd = slipDate.Add(slipTimeEnd);
                    slipDateTimeEnd = slipDateTimeEnd.Value.AddYears(-24);
                    if (!UpgradeLogging.ValidateDateTimeLimit(slipDateTimeEnd.Value))
                    {
                        slipDateTimeEnd = UpgradeLogging.DateMin;
                        UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " endTime is out of range. Set to 1Jan1753.");
                    }
                }

                var billToJob = (int?)row[JOBPTR];
                var payrollCategory = (int?)row[PAYROLL_CATEGORY];
                string privateNote = string.Empty;
                // Reads four bits of the sf field starting at bit 0 as the timesheet payroll
                // status.
                var flag = PrmDataUtility.IntFromBitArray((BitArray)row[SF], 0, 4);
                var status = (short)row[PAY_STATUS];
                // Hours paid equals the billing units only when the pay status is not DontPay and
                // the flag is Paid. For example, status 0 with flag 3 copies numHrs, while status
                // 1 or flag 2 gives 0. The value is taken before numHrs is range-checked.
                var hoursPaid = PayEmployeeStatus.DontPay != (PayEmployeeStatus)status && TimesheetPayrollStatus.Paid == (TimesheetPayrollStatus)flag
                    ? numHrs
                    : default(decimal);
                var expenseDuration = (int?)row[DURATION];
                var alphaInfoId = (int?)row[SLIP_ALPHA_INFO];
                // The external slip number and the private note both come from the linked alpha
                // record, cut to 255 characters. If there is no pointer, or no matching record,
                // both stay empty.
                if (alphaInfoId.HasValue)
                {
                    var alphaInfoRow = alphaTable.FindByRecordID(alphaInfoId.Value);
                    if (alphaInfoRow != null)
                    {
                        externalSlipNumber = alphaInfoRow.AlphaInfo01.Length > 255
                                ? alphaInfoRow.AlphaInfo01.Substring(0, 255)
                                : alphaInfoRow.AlphaInfo01;
                        privateNote = alphaInfoRow.AlphaInfo02.Length > 255
                                ? alphaInfoRow.AlphaInfo02.Substring(0, 255)
                                : alphaInfoRow.AlphaInfo02;
                    }
                }

                // Valid the decimals to be within range expected
                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["UnitCount"], numHrs))
                {
                    // Each out-of-range decimal is replaced with zero and logged, instead of
                    // failing the insert.
                    numHrs = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - unit count is out of range. Set to 0.");
                }

                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["AdjustmentCount"], adjustment))
                {
                    adjustment = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - adjustment count is out of range. Set to 0.");
                }

                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["AlreadyBilledCount"], alreadyBilled))
                {
                    alreadyBilled = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - already billed count is out of range. Set to 0.");
                }

                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["Rate"], activityRate))
                {
                    activityRate = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - rate is out of range. Set to 0.");
                }

                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["AdjustmentAmount"], adjustmentDollars))
                {
                    adjustmentDollars = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - adjustment amount is out of range. Set to 0.");
                }

                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["AlreadyBilledAmount"], alreadyBilledDollars))
                {
                    alreadyBilledDollars = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - already billed amount is out of range. Set to 0.");
                }

                // hoursPaid is checked against its own column, separately from numHrs.
                if (!UpgradeLogging.ValidateDecimalRange(decimalColTableNames["HoursPaidAmount"], hoursPaid))
                {
                    hoursPaid = default(decimal);
                    UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - hours paid amount is out of range. Set to 0.");
                }

                if (SLIPRECTYPE == recType)
                {
                    // Activtiy slip to go in the ActivitySlip table.
                    using (new AutoIdentityInsertEnabler(_activitySlipTableName, DestDbCeConnection))
                    {
                        // For activity slips, an unknown payroll category is cleared to null with
                        // a warning, and the slip is still inserted.
                        if (payrollCategory.HasValue && (!UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap.ContainsKey(payrollCategory.Value)))
                        {
                            UpgradeLogging.WarningList.Add("ActivitySlip: " + recordId + " - Payroll Category Id " + payrollCategory.Value + " not found.");
                            payrollCategory = default(int?);
                        }

                        // Add Slip into Version 1 ActivitySlipTable Table
                        _activitySlipTableAdapter.Insert(
                            recordId,
                            cardId,
                            slipNumber,
                            slipDate,
                            customerId,
                            activityId,
                            numHrs,
                            externalSlipNumber,
                            adjustment,
                            alreadyBilled,
                            activityRate,
                            adjustmentDollars,
                            alreadyBilledDollars,
                            slipDateTimeStart,
                            slipDateTimeEnd,
                            billToJob,
                            payrollCategory,
                            privateNote,
                            hoursPaid,
                            hoursPaid,
                            expenseDuration);

                        // Add the Activity Slip into the Cash Event activity transaction map
                        if (cashId.HasValue)
                        {
                            List<ActivityEntry> activityEntries;
                            if (!UpgradeVersionLegacyToV1Helper.CashEventActivityTransMap.TryGetValue(cashId.Value, out activityEntries))
                            {
                                activityEntries = new List<ActivityEntry>();
                                UpgradeVersionLegacyToV1Helper.CashEventActivityTransMap.Add(cashId.Value, activityEntries);
                            }

                            // A record ID is added only once per cash event. For activity slips,
                            // the entry's HoursPaid is numHrs, not hoursPaid.
                            if (!activityEntries.Exists(a => a.RecordId == recordId))
                            {
                                var activity = new ActivityEntry
                                {
                                        RecordId = recordId, HoursPaid = numHrs
                                };
                                activityEntries.Add(activity);
                            }
                        }
                    }
                }
                else if (TIMESLIPRECTYPE == recType)
                {
                    // Timesheet slip to go into the TimesheetEntry Table
                    using (new AutoIdentityInsertEnabler(_timesheetEntryTableName, DestDbCeConnection))
                    {
                        // Timesheet slips are inserted only when they have a payroll category that
                        // exists in PRCategoryIdTypeMap. A null or unknown category skips the
                        // insert and logs a warning, unlike activity slips.
                        if (payrollCategory.HasValue)
                        {
                            if (UpgradeVersionLegacyToV1Helper.PRCategoryIdTypeMap.ContainsKey(payrollCategory.Value))
                            {
                                // Add Timesheet Slip into Version 1 TimesheetEntry Table 
                                _timesheetEntryTableAdapter.Insert(
                                        recordId, 
                                        numHrs, 
                                        slipDate,
                                        hoursPaid,
                                        externalSlipNumber,
                                        privateNote,
                                        cardId, 
                                        payrollCategory.Value,
                                        customerId, 
                                        billToJob);
                                        
                                // The first timesheet entry for a cash ID creates that ID's list.
                                // Later entries are appended unless their record ID is already
                                // present. Each entry carries hoursPaid.
                                if (cashId.HasValue)
                                {
                                    // Add the Timesheet Slip into the Cash Event activity transaction map
                                    if (!UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap.ContainsKey(cashId.Value))
                                    {
                                        var timeSheetEntries = new List<TimeSheetEntry>();
                                        var timeSheet = new TimeSheetEntry
                                        {
                                                RecordId = recordId, HoursPaid = hoursPaid
                                        };
                                        timeSheetEntries.Add(timeSheet);
                                        UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap.Add(cashId.Value, timeSheetEntries);
                                    }
                                    else
                                    {
                                        List<TimeSheetEntry> timeSheets = UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap[cashId.Value];
                                        if (!timeSheets.Any(timeSheet => timeSheet.RecordId.Equals(recordId)))
                                        {
                                            var timeSheet = new TimeSheetEntry
                                            {
                                                    RecordId = recordId, HoursPaid = hoursPaid
                                            };
                                            timeSheets.Add(timeSheet);
                                            UpgradeVersionLegacyToV1Helper.CashEventTimeSheetTransMap[cashId.Value] = timeSheets;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                UpgradeLogging.WarningList.Add("TimesheetEntry: " + recordId + " - Payroll Category Id " + payrollCategory.Value + " not found.");
                            }
                        }
                        else
                        {
                            // Cannot have a Timesheet havign no payroll category.
                            UpgradeLogging.WarningList.Add("TimesheetEntry: " + recordId + " - Transaction must have Payroll Category assigned.");
                        }
                    }
                }

                // Report back on the progress of the step in the Upgrade process log.
                itemNumber++;
                // Progress is reported for every source row, whether or not it was inserted.
                EventDetails.CurrentStepItemNumber = itemNumber;
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// Builds the query by formatting the integer cashId into the SQL text, and returns the
        /// Amount of the first matching CashTransaction row. A missing row or a DBNull amount
        /// returns new decimal(0, 0, 0, false, 1), which is zero written with one decimal place
        /// (0.0).
        /// </summary>
        protected decimal GetCashAmount(int cashId)
        {
            var cmdTextCashAmount = string.Format("SELECT TOP(1) ct.Amount FROM [CashTransaction] ct WHERE ct.RecordID = {0}", cashId);
            object cashAmountObj = ExecuteScalar(DestDbCeConnection, cmdTextCashAmount);
            return cashAmountObj != null && DBNull.Value != cashAmountObj ? Convert.ToDecimal(cashAmountObj) : new decimal(0, 0, 0, false, 1);
        }

        /// <summary>
        /// The base class is disposed before the two table adapters. The adapters are disposed only
        /// when disposing is true, not on a finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _activitySlipTableAdapter.Dispose();
                _timesheetEntryTableAdapter.Dispose();
            }
        }
    }
}
