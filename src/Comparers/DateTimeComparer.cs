/*
 * Orders nullable dates in ascending order by default, or in reverse order when built with
 * descending set to true.
 */
using System;
using System.Collections.Generic;

namespace WelriTro.X.Common.Comparers
{
    public class DateTimeComparer : IComparer<DateTime?>
    {
        private bool descending;

        public DateTimeComparer(bool descending = false)
        {
            this.descending = descending;
        }

        /// <summary>
        /// Nulls sort first when ascending and last when descending. For example, when descending,
        /// a value compared with null returns -1.
        /// </summary>
        public int Compare(DateTime? x, DateTime? y)
        {
            if (!x.HasValue && !y.HasValue)
                return 0;
            else if (x.HasValue && !y.HasValue)
                return descending ? -1 : 1;
            else if (!x.HasValue && y.HasValue)
                return descending ? 1 : -1;

            // Swapping the arguments reverses the order without negating the result.
            return descending ? DateTime.Compare(y.Value, x.Value) : DateTime.Compare(x.Value, y.Value);
        }
    }
}
