namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Company default account slot (1 to 32); 1 current year earnings and 2 retained earnings, as the
    /// account and cash steps read them; 7 trade debtors, 9 sales freight, 13 trade creditors,
    /// 16 purchases freight.
    /// </summary>
    public enum DefaultAccountSettingType
    {
        CurrentYearEarnings = 1,
        CurrentYearEarningAccount = 1,
        RetainedEarnings = 2,
        RetainedEarningAccount = 2,
        UndepositedFunds = 3,
        HistoricalBalancingAccount = 4,
        ElectronicPayments = 5,
        ForeignExchangeGainsandLosses = 6,
        TradeDebtorsControlAccount = 7,
        AccountsReceivable = 7,
        LateChargesonCredits = 8,
        TradeCreditorsControlAccount = 13,
        AccountsPayable = 13,
        LateChargesFortheBank = 14
    }
}
