namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>Bit positions in the "gcf" flags of a Premier payment summary adjustment.</summary>
    public static class GCIndex
    {
        /// <summary>
        /// First of the bits that name the ETP code, one per EtpCodeType value in order (bits 3 to
        /// 10; bits 0 to 2 and 11 hold other flags).
        /// </summary>
        public const int NONZERO_AMOUNTS = 3;
    }
}
