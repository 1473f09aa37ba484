/*
 * Tracks a running quantity for one item at one location, along with the lowest and highest values
 * it has reached.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ItemLocStat
    {
        public readonly int ItemId;
        public readonly int LocationId;
        private double _maxQuantity;
        private double _minQuantity;
        private double _quantity;

        public ItemLocStat(int itemId, int locationId, double quantity)
        {
            ItemId = itemId;
            LocationId = locationId;
            _minQuantity = _maxQuantity = _quantity = quantity;
        }
        /// <summary>
        /// The constructor's quantity seeds all three values; for example, starting at 5,
        /// Adjust(-7) gives -2 and a new minimum of -2, then Adjust(10) gives 8 and a new maximum
        /// of 8.
        /// </summary>
        public void Adjust(double quantity)
        {
            _quantity += quantity;
            if (_minQuantity > _quantity)
                _minQuantity = _quantity;
            else if (_maxQuantity < _quantity)
                _maxQuantity = _quantity;
        }
        public double GetQuantity()
        {
            return _quantity;
        }
        public double GetMaxQuantity()
        {
            return _maxQuantity;
        }
        public double GetMinQuantity()
        {
            return _minQuantity;
        }
    }
}
