/*
 * Maps the UserPreferences table, which holds one row of display, printing, timesheet and billing
 * settings per UserId, and inserts a whole row per call. The adapter declares no insert list, so
 * every column of the typed table is written in the order declared here. Update changes every
 * column except UserId on the row whose original UserId matches.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class UserPreferencesDataSet : DataSet
    {
        public class UserPreferencesDataTable : TypedTable<UserPreferencesRow>
        {
            /// <summary>
            /// The order of these name and type pairs fixes the order of the insert list. Adding,
            /// removing or moving a pair shifts every later value that Insert sends, so Insert's
            /// parameters must change with it.
            /// </summary>
            public UserPreferencesDataTable()
                : base("UserPreferences", "UserId", "UserId", typeof(int), "ShowStatusBar", typeof(bool), "ShowChequeForm", typeof(bool),
                    "ShowReceiptForm", typeof(bool), "EnableDataValidation", typeof(bool), "EnableDoubleBookingChecking", typeof(bool),
                    "ShowConfirmationScreen", typeof(bool), "RememberTransactionDate", typeof(bool), "EnableTransactionTimeEntry", typeof(bool),
                    "EnableGstClassChange", typeof(bool), "EnableJobAllocationReport", typeof(bool), "PrintJobSummaryReport", typeof(bool),
                    "PrintClassReport", typeof(bool), "AutoCommitStopOnScriptErrors", typeof(bool), "AutoCommitHideScriptErrors", typeof(bool),
                    "CollapseJobTree", typeof(bool), "JobTreeSmallContract", typeof(bool), "JobTreeLargeContract", typeof(bool),
                    "ScheduleNarrow", typeof(bool), "RosterShowCostTotals", typeof(bool), "RosterAutoExpandWeekIncrements", typeof(bool),
                    "EntitlementUnitSelectionModified", typeof(bool), "ShowTimerWindow", typeof(bool), "UseTimesheets", typeof(bool),
                    "TimesheetPrintingOption", typeof(bool), "PrintFooter", typeof(bool), "TimesheetAutomaticApproval", typeof(bool),
                    "TimesheetApprovalRequired", typeof(bool), "UseToDosForTimesheetApproval", typeof(bool), "DefaultBillingUnit", typeof(short),
                    "DefaultBillingRounding", typeof(short), "DefaultBillingIncrement", typeof(short), "Setting1", typeof(bool),
                    "DefaultPrintFooterSetting", typeof(byte), "PortraitLandscapeSetting", typeof(byte), "DefaultPaperSize", typeof(short))
            {
            }
        }

        /// <summary>
        /// This row type declares no typed properties, so its values are reached through the
        /// DataRow indexer.
        /// </summary>
        public class UserPreferencesRow : TypedRow
        {
            internal UserPreferencesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.UserPreferencesDataSetTableAdapters
{
    public class UserPreferencesTableAdapter : TableAdapterBase<UserPreferencesDataSet.UserPreferencesDataTable>
    {
        public int Insert(int userId, bool showStatusBar, bool showChequeForm, bool showReceiptForm, bool enableDataValidation,
            bool enableDoubleBookingChecking, bool showConfirmationScreen, bool rememberTransactionDate, bool enableTransactionTimeEntry,
            bool enableGstClassChange, bool enableJobAllocationReport, bool printJobSummaryReport, bool printClassReport, bool autoCommitStopOnScriptErrors,
            bool autoCommitHideScriptErrors, bool collapseJobTree, bool jobTreeSmallContract, bool jobTreeLargeContract, bool scheduleNarrow,
            bool rosterShowCostTotals, bool rosterAutoExpandWeekIncrements, bool entitlementUnitSelectionModified, bool showTimerWindow, bool useTimesheets,
            bool timesheetPrintingOption, bool printFooter, bool timesheetAutomaticApproval, bool timesheetApprovalRequired, bool useToDosForTimesheetApproval,
            short defaultBillingUnit, short defaultBillingRounding, short defaultBillingIncrement, bool setting1, byte defaultPrintFooterSetting,
            byte portraitLandscapeSetting, short defaultPaperSize) =>
            InsertRow(userId, showStatusBar, showChequeForm, showReceiptForm, enableDataValidation, enableDoubleBookingChecking, showConfirmationScreen,
                rememberTransactionDate, enableTransactionTimeEntry, enableGstClassChange, enableJobAllocationReport, printJobSummaryReport, printClassReport,
                autoCommitStopOnScriptErrors, autoCommitHideScriptErrors, collapseJobTree, jobTreeSmallContract, jobTreeLargeContract, scheduleNarrow,
                rosterShowCostTotals, rosterAutoExpandWeekIncrements, entitlementUnitSelectionModified, showTimerWindow, useTimesheets,
                timesheetPrintingOption, printFooter, timesheetAutomaticApproval, timesheetApprovalRequired, useToDosForTimesheetApproval, defaultBillingUnit,
                defaultBillingRounding, defaultBillingIncrement, setting1, defaultPrintFooterSetting, portraitLandscapeSetting, defaultPaperSize);
    }
}
