namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The change recorded for a row.</summary>
    public enum ObjectsState
    {
        Inserted,
    }
}
