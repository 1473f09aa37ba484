namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>Codes of employment termination payments, stored by name.</summary>
    public enum EtpCodeType
    {
        R,
        O,
        S,
        P,
        D,
        B,
        N,
        T,
    }
}
