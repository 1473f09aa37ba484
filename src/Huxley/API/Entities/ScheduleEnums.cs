namespace VALNEVIK.Huxley.API.Entities
{
    // Schedule.Frequency and Schedule.Recurrence of recurring transactions. Each frequency is
    // numbered like the Premier recur period it is migrated from.

    /// <summary>Frequencies of recurring sales and purchases.</summary>
    public enum BusinessEventPeriodicScheduleFrequency
    {
        Weeks,
        Fornightly,
        Months,
        TwoMonths,
        ThreeMonths,
        FourMonths,
        SixMonths,
        NineMonths,
        Half_Year,
        Years,
        Semi_Monthly,
        Half_Month,
        OnlyOnce,
    }

    /// <summary>Frequencies of recurring cash transactions.</summary>
    public enum Frequency
    {
        Weekly,
        Fortnightly,
        Monthly,
        BiMonthly,
        Quarterly,
        BiAnnually,
        Annually,
        CustomDays,
        RepeatedDaysForMonths,
        RepeatedWeeklyForMonths,
        RepeatedFortnightlyForMonths,
        RepeatedQuarterlyForMonths,
        RepeatedBiAnnuallyForMonths,
    }

    /// <summary>When a recurring sale or purchase stops.</summary>
    public enum PeriodicScheduleRecurrence
    {
        UntilStopDate = 0,
        SaveForSave = 1,
        NumberTimes = 2,
    }

    /// <summary>When a recurring cash transaction stops; numbered like PeriodicScheduleRecurrence.</summary>
    public enum RecurrencePeriod
    {
        DontRecur = 0,
        RecurOccurrence = 1,
        RecurDate = 2,
    }
}
