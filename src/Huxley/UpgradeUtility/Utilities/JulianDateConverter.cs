using System;

namespace VALNEVIK.Huxley.Utilities
{
    public static class JulianDateConverter
    {
        /// <summary>
        /// The Julian Day Number of the date (Gregorian calendar), e.g. 1 January 2000 gives 2451545.
        /// </summary>
        public static int ToJulian(DateTime date)
        {
            int a = (14 - date.Month) / 12;
            int y = date.Year + 4800 - a;
            int m = date.Month + 12 * a - 3;
            return date.Day + (153 * m + 2) / 5 + 365 * y + y / 4 - y / 100 + y / 400 - 32045;
        }
    }
}
