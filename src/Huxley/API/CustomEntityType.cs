namespace VALNEVIK.Huxley.API
{
    /// <summary>The kind of record a custom field belongs to; None for the company's own fields.</summary>
    public enum CustomEntityType
    {
        None,
        Customer,
        ShipTo,
        Item,
        Supplier,
        Employee,
    }
}
