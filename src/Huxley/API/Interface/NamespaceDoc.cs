namespace VALNEVIK.Huxley.API.Interface
{
    // InventoryItemTableMigrateStep imports this namespace but names nothing from it; this
    // keeps the namespace in the assembly.
    internal static class NamespaceDoc
    {
    }
}
