using System;

namespace VALNEVIK.Huxley.Utilities
{
    public static class DateUtility
    {
        /// <summary>
        /// The client's current time; a delegate so that it can be replaced.
        /// </summary>
        public static Func<DateTime> NowForClient = () => DateTime.Now;

        public static DateTime NowForServices()
        {
            return DateTime.Now;
        }

        public static DateTime TodayForServices()
        {
            return DateTime.Today;
        }

        public static DateTime GetFirstDayOfThisMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// The last day of the financial year that ends in lastMonth of year, e.g. (2020, 3) gives
        /// 31 March 2020.
        /// </summary>
        public static DateTime GetEndOfFinancialYearDay(int year, int lastMonth)
        {
            return new DateTime(year, lastMonth, DateTime.DaysInMonth(year, lastMonth));
        }

        /// <summary>
        /// The last day of the date's month, at midnight or, with endOfDay, at 23:59:59.
        /// </summary>
        public static DateTime GetMonthEnd(this DateTime date, bool endOfDay)
        {
            var monthEnd = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            return endOfDay ? monthEnd.AddDays(1).AddSeconds(-1) : monthEnd;
        }
    }
}
