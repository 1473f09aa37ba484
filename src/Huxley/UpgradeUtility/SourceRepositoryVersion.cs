namespace VALNEVIK.Huxley.UpgradeUtility
{
    /// <summary>
    /// The version of the repository being upgraded, as specified by the EntityEngineVer setting in the PrecisionUpgrade.INI file.
    /// </summary>
    internal enum SourceRepositoryVersion
    {
        /// <summary>
        /// First member, so it is the default value of an uninitialised variable of this type.
        /// </summary>
        InvalidVersion,
        PremV13,
        HuxleyV1,
        HuxleyV2
    }
}
