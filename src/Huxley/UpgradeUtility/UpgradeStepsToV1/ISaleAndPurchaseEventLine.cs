using System;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Line columns shared by business event, order and quote lines.
    /// </summary>
    public interface ISaleAndPurchaseEventLine
    {
        int RecordID { get; set; }
        int Type { get; set; }
        int LineNumber { get; set; }
        DateTime Date { get; set; }
        string Description { get; set; }
        int AccountId { get; set; }
        int JobId { get; set; }
        bool IsReimbursed { get; set; }
        decimal Amount { get; set; }
        decimal AmountForeign { get; set; }
    }

    public interface ISaleAndPurchaseTaxEventLine
    {
        int TaxTransactionId { get; set; }
    }

    public interface ISaleAndPurchaseItemEventLine
    {
        int ItemId { get; set; }
        int ActivityId { get; set; }
        int LocationId { get; set; }
        decimal UnitCount { get; set; }
        decimal UnitAmount { get; set; }
        decimal UnitAmountForeign { get; set; }
        decimal UnitAmountInclusive { get; set; }
        decimal UnitAmountInclusiveForeign { get; set; }
        decimal PercentDiscount { get; set; }
    }

    /// <summary>
    /// A cash event line that carries the exchange gain or loss of a foreign payment.
    /// </summary>
    public interface IGainAndLostEventLine
    {
        decimal GainLossAmount { get; set; }
        int GainLossAccountId { get; set; }
    }
}
