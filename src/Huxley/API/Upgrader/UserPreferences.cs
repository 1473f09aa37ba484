namespace VALNEVIK.Huxley.API.Upgrader
{
    // Bit positions in the preference fields of a Premier user record.

    /// <summary>Bits of "userPreferences".</summary>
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
        EnableAutoCommitDisplayScriptErrors,
    }

    /// <summary>Bits of "moreUserPref".</summary>
    public enum MoreUserPreference
    {
        ExpandJobTree,
        JOBTREESMALLCONTRACT,
        JOBTREELARGECONTRACT,
        SCHEDULENARROW,
        ROSTERSHOWCOSTTOTALS,
        ROSTERAUTOEXPANDWEEKINCREMENTS,
        ROEntitlementUnitSelectionModified,
        ShowTimerWindow,
        eTimeSheet,
    }

    /// <summary>Bits of "userPref3"; the four footer options are bits 0 to 3.</summary>
    public enum UserPref3Status
    {
        PrintFooterCheckbox0,
        PrintFooterCheckbox1,
        PrintFooterCheckbox2,
        PrintFooterCheckbox3,
        AnOptionButtonofTimesheetprinting,
        PrintFooterCheckbox,
    }

    /// <summary>Bits of "userPref4"; the four orientation options are bits 4 to 7.</summary>
    public enum UserPref4Status
    {
        PrintOrientationCheckbox4 = 4,
        PrintOrientationCheckbox5 = 5,
        PrintOrientationCheckbox6 = 6,
        PrintOrientationCheckbox7 = 7,
    }

    /// <summary>Bits of "userPrtPreferences" (bits 18 and 19 hold the paper size).</summary>
    public enum UserPrtPreference
    {
        Automaticapproval,
        Approvalrequired,
    }
}
