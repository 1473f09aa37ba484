/*
 * Names bit positions in the preference flags of a Premier user record, with one enum for each
 * group of flags. Members take their values from their position, so inserting or reordering one
 * shifts every later value. UserPreference runs from Statusbar at 0 to
 * EnableAutoCommitDisplayScriptErrors at 13.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.Converters
{
    /// <summary>
    /// Bit numbers in the preference flags of a Premier user record.
    /// </summary>
    public enum UserPreference
    {
        Statusbar,
        ShowChequeForm,
        ShowReceiptForm,
        DisableDataValidation,
        DisableDoubleBookingChecking,
        ConfirmationScreen,
        RememberTransactionDate,
        EnableTransactionTimeEntry,
        EnableGstClassChange,
        EnableJobAllocationReport,
        JobSummaryReportPrint,
        ClassReportPrint,
        EnableAutoCommitIgnoreScriptErrors,
        EnableAutoCommitDisplayScriptErrors
    }

    public enum MoreUserPreference
    {
        /// <summary>
        /// ExpandJobTree is 0, and the members run through to eTimeSheet at 8.
        /// </summary>
        ExpandJobTree,
        JOBTREESMALLCONTRACT,
        JOBTREELARGECONTRACT,
        SCHEDULENARROW,
        ROSTERSHOWCOSTTOTALS,
        ROSTERAUTOEXPANDWEEKINCREMENTS,
        ROEntitlementUnitSelectionModified,
        ShowTimerWindow,
        eTimeSheet
    }

    public enum UserPref3Status
    {
        PrintFooterCheckbox0,
        PrintFooterCheckbox1,
        PrintFooterCheckbox2,
        PrintFooterCheckbox3,
        /// <summary>
        /// PrintFooterCheckbox follows the four numbered members, so it is 4, not an alias of them.
        /// </summary>
        PrintFooterCheckbox,
        AnOptionButtonofTimesheetprinting
    }

    public enum UserPref4Status
    {
        /// <summary>
        /// The explicit 4 makes these members 4 to 7, not 0 to 3.
        /// </summary>
        PrintOrientationCheckbox4 = 4,
        PrintOrientationCheckbox5,
        PrintOrientationCheckbox6,
        PrintOrientationCheckbox7
    }

    public enum UserPrtPreference
    {
        /// <summary>
        /// Automaticapproval is 0 and Approvalrequired is 1.
        /// </summary>
        Automaticapproval,
        Approvalrequired
    }
}
