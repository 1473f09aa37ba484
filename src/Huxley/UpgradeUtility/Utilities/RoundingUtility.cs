using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Decimal rounding as accounting amounts use it: halves are rounded away from zero.
    /// </summary>
    public static class RoundingUtility
    {
        public static decimal Abs(this decimal value)
        {
            return Math.Abs(value);
        }

        public static decimal Round(this decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds the magnitude up, e.g. (12.01, 0) gives 13 and (-12.01, 0) gives -13.
        /// </summary>
        public static decimal RoundUp(decimal value, int decimals)
        {
            var factor = Factor(decimals);
            return Math.Sign(value) * Math.Ceiling(Math.Abs(value) * factor) / factor;
        }

        /// <summary>
        /// Drops the digits after the given place, e.g. (12.99, 0) gives 12.
        /// </summary>
        public static decimal Truncate(decimal value, int decimals)
        {
            var factor = Factor(decimals);
            return Math.Truncate(value * factor) / factor;
        }

        /// <summary>
        /// Drops the cents, towards zero: 12.99 gives 12 and -12.99 gives -12.
        /// </summary>
        public static decimal FloorToZero(this decimal value)
        {
            return Math.Truncate(value);
        }

        private static decimal Factor(int decimals)
        {
            decimal factor = 1;
            for (var i = 0; i < decimals; i++)
            {
                factor *= 10;
            }
            return factor;
        }
    }
}
