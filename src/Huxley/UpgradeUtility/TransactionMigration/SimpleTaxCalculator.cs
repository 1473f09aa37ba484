using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.TransactionMigration
{
    /// <summary>
    /// Simple encapsulation of the way tax rates affect transaction lines subject to
    /// a threshold.
    /// </summary>
    public class SimpleTaxCalculator
    {
        private readonly decimal _threshold;
        private readonly decimal _rate;

        public SimpleTaxCalculator(decimal rate, decimal threshold)
        {
            _threshold = threshold;
            _rate = rate;
        }

        /// <summary>
        /// Assuming the lines is tax exclusive, calculates the Tax amount.
        /// If absolute value of <paramref name="taxExclusiveAmount"/> is less than the threshold then 
        /// tax amount will be zero. Absolute value must always be used.
        /// If <paramref name="taxExclusiveAmount"/> is greater than the threshold then <paramref name="taxExclusiveAmount"/> must 
        /// have the threshold subtracted before the rate is applied.
        /// If <paramref name="taxExclusiveAmount"/> is less than the threshold then <paramref name="taxExclusiveAmount"/> must 
        /// have the threshold added before the rate is applied.
        /// </summary>
        public decimal CalculateTax(decimal taxExclusiveAmount)
        {
            decimal tempAmount = 0m;
            // Amounts whose absolute value is at or below the threshold yield zero tax; exactly
            // equal also gives zero.
            if (taxExclusiveAmount.Abs() > _threshold)
            {
                // The threshold is moved toward zero on either side, so tax keeps the sign of the
                // amount: with threshold 100 and rate 0.1, -150 gives -5 and 150 gives 5.
                if (taxExclusiveAmount < 0)
                {
                    tempAmount = taxExclusiveAmount + _threshold;
                }
                else
                {
                    tempAmount = taxExclusiveAmount - _threshold;
                }
            }

            tempAmount = tempAmount * _rate;

            return tempAmount;
        }

        public decimal GetTaxAmount(decimal taxInclusiveAmount)
        {
            // Same example: 155 - 150 = 5 tax.
            return taxInclusiveAmount - GetTaxExclusiveAmount(taxInclusiveAmount);
        }

        /// <summary>
        /// Inverse of CalculateTax for a positive amount above the threshold: with rate 0.1 and
        /// threshold 100, 155 gives (155 + 10) / 1.1 = 150. Amounts at or below the threshold or
        /// negative are not handled specially.
        /// </summary>
        public decimal GetTaxExclusiveAmount(decimal taxInclusiveAmount)
        {
            return (taxInclusiveAmount + (_threshold * _rate)) / (1 + _rate);
        }
        
    }
}
