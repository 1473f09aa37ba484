namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>Whether the superannuation rate assistant must run after the upgrade.</summary>
    public enum SuperRateAssistantState
    {
        UpgradeDoNotNeedAssistant,
        UpgradeNeedAssitant,
    }
}
