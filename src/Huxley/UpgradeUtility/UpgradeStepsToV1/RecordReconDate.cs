namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System;

    /// <summary>
    /// Value type, so copies are independent; a default instance has RecordId 0 and a null
    /// ReconDate.
    /// </summary>
    public struct RecordReconDate
    {
        /// <summary>
        /// the Date the record was reconciled
        /// </summary>
        public DateTime? ReconDate;

        /// <summary>
        /// the RecordId of the record
        /// </summary>
        public int RecordId;
    }
}
