namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Tax code type as stored on Premier and migrated tax codes (0 consolidated, 3 GST, 6 LCT).
    /// Each value has a name from every tax scheme that uses it. Premier tax codes use 0 to 7,
    /// the values TaxTypeMapper has rounding methods for.
    /// </summary>
    public enum TaxCodeType
    {
        Legacy = 0,
        Consolidated = 0,
        Basic = 0,
        None = 0,
        GSTcRConceded = 1,
        ImportDuty = 1,
        Duty = 1,
        EquipmentAssessment = 1,
        GSTNoClaim = 2,
        PST = 2,
        PremierOutputOnly = 2,
        Exclusive = 2,
        GSTAndFBT = 2,
        Inclusive = 3,
        GST = 3,
        Regular = 3,
        Basis = 3,
        EzyGST_C_NoInputClaim = 4,
        VAT = 4,
        WithholdingExc = 4,
        kInputTaxedInJob = 4,
        Input = 5,
        Export = 5,
        PremierExport = 5,
        InputTaxed = 5,
        EzyGST_C_InputClaimRestricted = 6,
        LCT = 6,
        GPTIStandAlone = 6,
        Threshold = 6,
        Conservation = 6,
        EzyGSTcRNoClaim = 7,
        GSTNoncapital = 7,
        WithholdingInc = 7,
        Recovery = 7,
        Undefined = 8,
        GSTReduced = 8,
        IncludedIn = 8,
        NewGSTcRConceded = 9,
        NonRefundableGST = 9,
        Extra = 9,
        NewGSTInputClaim = 10,
        ExciseDuty = 10,
        Exempt = 11,
        NoComponentTax = 12
    }
}
