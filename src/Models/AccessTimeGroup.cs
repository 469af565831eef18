/*
 * Sorts a UTC timestamp into a recency bucket by converting it to local time and counting calendar
 * days between its date and today's local date.
 */
using System;

namespace WelriTro.X.Common.Models {
    public static class AccessTimeGroup {

        public enum Key {
            Unknown = int.MinValue,
            Today = 0,
            Yesterday = 1,
            LastWeek = 7,
            LastMonth = 31,
            Older = 32,
        }

        public static Key Which(DateTime utcTime) {
            var dt = utcTime.ToLocalTime();
            var now = DateTime.Now;

            // Error
            if (now < dt) {
                return Key.Unknown;
            }

            var isLeapYear = DateTime.IsLeapYear(dt.Year);
            var days = dt.DayOfYear;
            var daysNow = now.DayOfYear;

            if (now.Year - dt.Year <= 1) { // Only considering current and previous year

                // Across a year boundary, the length of the timestamp's year is added; e.g. Dec 30
                // of a non-leap year (day 364) seen on Jan 2 gives 2 + 365 - 364 = 3, so LastWeek.
                var n = (now.Year == dt.Year) 
                    ? daysNow - days 
                    : daysNow + (isLeapYear ? 366 : 365) - days;

                if (n == 0) {
                    return Key.Today;
                }

                if (n == (int)Key.Yesterday) {
                    return Key.Yesterday;
                }

                if (n <= (int)Key.LastWeek) {
                    return Key.LastWeek;
                }

                // Counts of 8 to 30 days land here; larger counts, or dates two or more years
                // back, end as Older.
                if (n <= 30) {
                    return Key.LastMonth;
                }
            }

            return Key.Older;
        }
    }
}
