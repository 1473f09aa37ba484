using System;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// The exchange gain or loss columns of an event line.
    /// </summary>
    public interface IGainAndLostEventLine
    {
        decimal GainLossAmount { get; set; }
        int GainLossAccountId { get; set; }
    }
}
