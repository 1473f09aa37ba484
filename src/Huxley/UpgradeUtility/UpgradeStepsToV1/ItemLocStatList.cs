/*
 * Accumulates ItemLocStat records keyed by item and location, creating one on the first Adjust for
 * a pair and adding to it afterwards. Lookups return zero or null for pairs never adjusted. The
 * list methods return sorted views over the stored records.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ItemLocStatList
    {
        /// <summary>
        /// Keys are the item id, a hyphen and the location id, so item 12 at location 3 is stored
        /// as "12-3".
        /// </summary>
        private readonly Dictionary<string, ItemLocStat> _list;
        public ItemLocStatList()
        {
            _list = new Dictionary<string, ItemLocStat>();
        }
        ~ItemLocStatList()
        {
            Clean();
        }
        public void Clean()
        {
            // Clears all pairs; the next Adjust for any pair starts fresh from its given quantity.
            _list.Clear();
        }
        public void Adjust(int itemId, int locationId, double quantity)
        {
            string key = itemId + "-" + locationId;
            if (_list.ContainsKey(key))
            {
                _list[key].Adjust(quantity);
            }
            else
            {
                // A new pair starts at the given quantity, which also becomes its first minimum
                // and maximum.
                _list.Add(key, new ItemLocStat(itemId, locationId, quantity));
            }
        }
        public double GetQuantity(int itemId, int locationId)
        {
            string key = itemId + "-" + locationId;
            // Zero is returned for a pair never adjusted, which looks the same as a tracked
            // quantity of zero.
            return _list.ContainsKey(key) ? 
                _list[key].GetQuantity() : 0;
        }
        public double GetMaxQuantity(int itemId, int locationId)
        {
            string key = itemId + "-" + locationId;
            return _list.ContainsKey(key) ? 
                _list[key].GetMaxQuantity() : 0;
        }
        public double GetMinQuantity(int itemId, int locationId)
        {
            string key = itemId + "-" + locationId;
            return _list.ContainsKey(key) ? 
                _list[key].GetMinQuantity() : 0;
        }
        public IEnumerable<ItemLocStat> Get()
        {
            // These are deferred queries over the dictionary's values, evaluated each time they
            // are enumerated.
            return _list.Values.OrderBy(itemlocstat => itemlocstat.ItemId).ThenBy(itemlocstat => itemlocstat.LocationId);
        }
        public IEnumerable<ItemLocStat> GetListByItem(int itemId)
        {
            return _list.Values.Where(itemlocstat => itemlocstat.ItemId == itemId).OrderBy(itemlocstat => itemlocstat.LocationId);
        }
        public IEnumerable<ItemLocStat> GetListByLocation(int locationId)
        {
            return _list.Values.Where(itemlocstat => itemlocstat.LocationId == locationId).OrderBy(itemlocstat => itemlocstat.ItemId);
        }
        public ItemLocStat Get(int itemId, int locationId)
        {
            string key = itemId + "-" + locationId;
            // Returns null for an unknown pair, whereas GetValue throws KeyNotFoundException.
            return !_list.ContainsKey(key) ? null : _list[key];
        }
        public int Count()
        {
            return _list.Count;
        }
        public ItemLocStat GetValue(int itemId, int locId)
        {
            string key = itemId + "-" + locId;
            return _list[key];
        }
        public bool ContainKey(int itemId, int locId)
        {
            string key = itemId + "-" + locId;
            return _list.ContainsKey(key);
        }
    }
}
