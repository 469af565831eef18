/*
 * Two comparers for sorting untyped objects. The first compares channel view models by a selected
 * property, using a comparer that the caller supplies. The second orders group results by an
 * integer rank that it takes from each group key. Both put null before any non-null value. Both
 * cast non-null arguments directly, so an argument of another type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using Syncfusion.DataSource.Extensions;
using WelriTro.X.Common.ViewModel;

namespace WelriTro.X.Common.Comparers
{
    public class ChannelViewModelComparer<T> : IComparer<object>
    {
        private readonly IComparer<T> fieldComparer;
        private readonly Func<ChannelViewModel, T> propertySelector;

        public ChannelViewModelComparer(IComparer<T> fieldComparer, Func<ChannelViewModel, T> propertySelector)
        {
            this.fieldComparer = fieldComparer;
            this.propertySelector = propertySelector;
        }

        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;

            if (x != null && y == null)
                return 1;

            if (x == null && y != null)
                return -1;

            // Non-null arguments must be ChannelViewModel instances. If the selected values are
            // null, they are passed to fieldComparer unchanged.
            var a = propertySelector((ChannelViewModel)x);
            var b = propertySelector((ChannelViewModel)y);


            return fieldComparer.Compare(a, b);

        }
    }
    public class GroupResultComparer<T> : IComparer<object>
    {
        private readonly Func<T, int> rankSelector;

        public GroupResultComparer(Func<T, int> rankSelector)
        {
            this.rankSelector = rankSelector;
        }
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;

            if (x == null && y != null)
                return -1;

            if (x != null && y == null)
                return 1;            

            var gr1 = (GroupResult)x;
            var gr2 = (GroupResult)y;

            // When a debugger is attached, a null key pauses execution here, and the comparison
            // then continues as normal.
            if (gr1.Key == null || gr2.Key == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
            }

            // Each group Key must be castable to T so that rankSelector can read its rank.
            var a = (T)gr1.Key;
            var b = (T)gr2.Key;

            var ra = rankSelector(a);
            var rb = rankSelector(b);

            // The ranks are subtracted, so rank 2 against rank 5 returns -3. Callers use only the
            // sign.
            return ra - rb;

        }
    }
}
