/*
 * Pairs an item id with a location id as an immutable value holder.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ItemLoc
    {
        public readonly int ItemId;
        public readonly int LocationId;

        public ItemLoc(int itemId, int locationId)
        {
            ItemId = itemId;
            LocationId = locationId;
        }
    }
}
