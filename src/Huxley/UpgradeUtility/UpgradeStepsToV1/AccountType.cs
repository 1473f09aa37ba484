namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Account type of a migrated account: the Premier type plus one.
    /// </summary>
    public enum AccountType
    {
        Unknown = 0,
        Asset = 1,
        Bank = 1,
        Liability = 2,
        Equity = 3,
        Income = 4,
        CostOfSale = 5,
        Cost = 5,
        Expense = 6,
        OtherIncome = 8,
        OtherExpense = 9
    }

    /// <summary>
    /// Premier sub type of an account (subAcctType): 1 bank, 7 accounts payable.
    /// </summary>
    public enum SubAccountType
    {
        BankPayPal = 1,
        LiabilityTradeCreditors = 7
    }
}
