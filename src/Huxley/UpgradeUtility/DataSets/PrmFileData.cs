namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    /// <summary>Names of the Premier data fields that several steps read.</summary>
    public static class PrmFileData
    {
        public const string DataRecordId = "recordID";
        public const string DataCode = "code[4]";
    }
}
