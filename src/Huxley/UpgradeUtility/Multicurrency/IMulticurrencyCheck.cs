using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.UpgradeUtility.Multicurrency
{
    public interface IMulticurrencyCheck : IDisposable
    {
        /// <summary>
        /// Requires manual disposal!
        /// </summary>
        void ScanFile();

        /// <summary>
        /// Dictionary of types of multicurrency usage and count of usages across all transactions.
        /// </summary>
        IDictionary<MulticurrencyReport, int> Result { get; }

        /// <summary>
        /// Summary flag alongside Result.
        /// </summary>
        bool DetectedTransactionFeatures { get; }

        string CurrencyCodeErrors { get; }

        /// <summary>
        /// Unsigned, so it cannot hold a negative duration.
        /// </summary>
        ulong TimeTaken { get; }

    }
}
