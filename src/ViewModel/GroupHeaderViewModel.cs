/*
 * Defines a fixed set of shared group headers for time-based grouping. Because the constructor is
 * private, only these static instances exist.
 */
using GalaSoft.MvvmLight;

namespace WelriTro.X.Common.ViewModel
{
    public class GroupHeaderViewModel : ViewModelBase
    {
        /// <summary>
        /// Empty and Invalid share the name "*" but take the lowest and highest ranks, 0 and
        /// int.MaxValue.
        /// </summary>
        public static readonly GroupHeaderViewModel Empty =
            new GroupHeaderViewModel("*", 0);
        /// <summary>
        /// Only Today starts expanded. The headers are shared statics, so an IsExpanded change is
        /// seen by every user of that header.
        /// </summary>
        public static readonly GroupHeaderViewModel Today =
            new GroupHeaderViewModel("Today", 1) { IsExpanded = true };
        public static readonly GroupHeaderViewModel Yesterday =
            new GroupHeaderViewModel("Yesterday", 2);
        public static readonly GroupHeaderViewModel LastWeek =
            new GroupHeaderViewModel("Last Week", 3);
        public static readonly GroupHeaderViewModel LastMonth =
            new GroupHeaderViewModel("Last Month", 4);
        public static readonly GroupHeaderViewModel Older =
            new GroupHeaderViewModel("Older", 5);
        public static readonly GroupHeaderViewModel Invalid =
            new GroupHeaderViewModel("*", int.MaxValue);

        public readonly int Rank;

        private GroupHeaderViewModel(string name, int rank) { this.Name = name; this.Rank = rank; }
        public string Name { get; private set; }
        private bool isExpanded;
        public bool IsExpanded { get { return isExpanded; } set { Set(() => IsExpanded, ref isExpanded, value); } }
    }
}
