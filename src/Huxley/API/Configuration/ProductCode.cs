namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// The product edition a file is licensed for, as the licence stores it (10 basic, 20 standard,
    /// 30 with payroll, 50 with multiple locations or currencies). 0 when the file holds no licence.
    /// </summary>
    public enum ProductCode
    {
        Basic = 10,
        Standard = 20,
        Payroll = 30,
        Advanced = 50,
    }
}
