namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Names of the properties stored for a business event (EventProperty.Name).</summary>
    public static class EventPropertyKeys
    {
        public const string CreatedByScreen = "CreatedByScreen";
        public const string IsTaxInclusiveOnScreen = "IsTaxInclusiveOnScreen";
        public const string Layout = "Layout";
        public const string MigratedForeignGJ = "MigratedForeignGJ";
    }
}
