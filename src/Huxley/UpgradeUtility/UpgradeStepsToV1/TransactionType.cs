namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Collected or paid behaviour of a tax code, also read as the kind of transaction a tax
    /// component belongs to.
    /// </summary>
    public enum TransactionType
    {
        OutputTax = 0,
        Customer = 0,
        InputTax = 1,
        Supplier = 1,
        NoGST = 2,
        Receipt = 2,
        PurchaseTax = 3,
        Expense = 3,
        ReverseCharge = 4
    }
}
