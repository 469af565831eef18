/*
 * Unit tests pin down the rules of the channel models, comparers, view models and aspect layout:
 * how a database diff counts changes, which members feed a channel's hash, where nulls and ranks
 * sort, and how colours, languages, licences, access times and sizes are read. The constructor
 * runs platform setup before every test, as xUnit builds a new instance for each one. Channels
 * come from a helper that gives each a fresh or given key and a media address made from its name,
 * so two channels with equal name and key carry the same content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using Syncfusion.DataSource.Extensions;
using WelriTro.Common.Models;
using WelriTro.X.Common.Comparers;
using WelriTro.X.Common.Models;
using WelriTro.X.Common.ViewModel;
using WelriTro.X.Common.Views;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        public RulesTests()
        {
            Host.Phone.SetUpPlatform();
        }

        /// <summary>
        /// Makes the protected LayoutChildren callable so a test can place children at the origin
        /// with a chosen size.
        /// </summary>
        class ArrangedAspectLayout : AspectLayout
        {
            public void Arrange(double width, double height) => LayoutChildren(0, 0, width, height);
        }

        /// <summary>
        /// With no key each call makes a distinct channel; passing an existing key rebuilds a copy
        /// with the same identity.
        /// </summary>
        static TvChannel Channel(string name, string key = null) =>
            new TvChannel(name) { Key = key == null ? Guid.NewGuid() : Guid.Parse(key), MediaUrl = "http://streams.example/" + name };

        [Fact]
        public void DbDiffInfoCountsAddedDeletedAndUpdatedByContent()
        {
            // A new temp file per run means the table starts empty.
            using var db = new SQLiteConnection(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
            db.CreateTable<TvChannel>();
            var kept = Channel("Kept");
            var changed = Channel("Changed");
            var gone = Channel("Gone");
            db.InsertAll(new[] { kept, changed, gone });

            // Freshly built copies with the same keys and names must give no changes, so the diff
            // matches rows by key and compares content, not object identity.
            var unchanged = new DbDiffInfo(db.Table<TvChannel>(), new List<TvChannel> { Channel("Kept", kept.Key.ToString()), Channel("Changed", changed.Key.ToString()), Channel("Gone", gone.Key.ToString()) });
            Assert.False(unchanged.HasChanges);

            var renamed = Channel("Renamed", changed.Key.ToString());
            var diff = new DbDiffInfo(db.Table<TvChannel>(), new List<TvChannel> { Channel("Kept", kept.Key.ToString()), renamed, Channel("New") });
            // Against the three stored rows, Kept is unchanged, Changed is renamed, New is added
            // and Gone is missing, which gives 3 new, 3 old, 1 added, 1 updated and 1 deleted.
            Assert.Equal((3, 3, 1, 1, 1), (diff.Total, diff.OldTotal, diff.Added, diff.Updated, diff.Deleted));
            Assert.True(diff.HasChanges);
        }

        [Fact]
        public void TvChannelHashFollowsEveryPropertyButNotCreated()
        {
            var channel = Channel("A");
            var hash = channel.GetHashCode();
            // Moving Created back three days must leave the hash as it was.
            channel.Created = channel.Created.AddDays(-3);
            Assert.Equal(hash, channel.GetHashCode());

            foreach (var property in typeof(TvChannel).GetProperties())
            {
                // Each property is changed on its own fresh copy with the same key, so a hash
                // change can only come from that property.
                var copy = Channel("A", channel.Key.ToString());
                object other = property.PropertyType == typeof(Guid) ? Guid.NewGuid()
                    : property.PropertyType == typeof(double?) ? 1.5
                    : (object)"other";
                property.SetValue(copy, other);
                Assert.NotEqual(hash, copy.GetHashCode());
            }
        }

        [Fact]
        public void ComparersOrderNullsAndRanks()
        {
            var early = new DateTime(2020, 1, 1);
            var late = new DateTime(2021, 1, 1);
            var ascending = new DateTimeComparer();
            var descending = new DateTimeComparer(true);
            // Ascending puts null before any date; descending turns both orders round, so null
            // goes last, while two nulls stay equal.
            Assert.True(ascending.Compare(null, early) < 0);
            Assert.True(ascending.Compare(early, late) < 0);
            Assert.True(descending.Compare(null, early) > 0);
            Assert.True(descending.Compare(early, late) > 0);
            Assert.Equal(0, descending.Compare(null, null));

            var byName = new ChannelViewModelComparer<string>(System.StringComparer.Ordinal, c => c.Name);
            var a = new ChannelViewModel(Channel("A"));
            // A null view model sorts before any other; non-null ones are ordered by name with
            // ordinal comparison.
            Assert.True(byName.Compare(null, a) < 0);
            Assert.True(byName.Compare(a, null) > 0);
            Assert.True(byName.Compare(a, new ChannelViewModel(Channel("B"))) < 0);

            var byRank = new GroupResultComparer<GroupHeaderViewModel>(h => h.Rank);
            var older = new GroupResult(GroupHeaderViewModel.Older, new object[0]);
            var today = new GroupResult(GroupHeaderViewModel.Today, new object[0]);
            var invalid = new GroupResult(GroupHeaderViewModel.Invalid, new object[0]);
            // Groups follow their header rank: Today before Older, Invalid after Today, and a null
            // group first.
            Assert.True(byRank.Compare(today, older) < 0);
            Assert.True(byRank.Compare(invalid, today) > 0);
            Assert.True(byRank.Compare(null, today) < 0);
        }

        [Fact]
        public void StringComparerMatchesWithAndWithoutCase()
        {
            // The flag selects case sensitivity: false ignores case, true requires an exact match.
            var ignoringCase = new WelriTro.X.Common.Comparers.StringComparer(false);
            var withCase = new WelriTro.X.Common.Comparers.StringComparer(true);
            Assert.True(ignoringCase.Equals("German", "gERMAN"));
            Assert.Equal(ignoringCase.GetHashCode("German"), ignoringCase.GetHashCode("gERMAN"));
            Assert.False(withCase.Equals("German", "german"));
            Assert.True(withCase.Equals("German", "German"));
            // A null string hashes to 0.
            Assert.Equal(0, ignoringCase.GetHashCode(null));
        }

        [Fact]
        public void ChannelViewModelReadsColoursImageNameAndLanguage()
        {
            Color Background(string value) => new ChannelViewModel(new TvChannel { BackgroundColor = value }).BackgroundColor;
            // Named colours are trimmed and matched without case, hex codes are parsed, and any
            // other name or null gives Transparent.
            Assert.Equal(Color.White, Background(" White "));
            Assert.Equal(Color.Black, Background("black"));
            Assert.Equal(Color.FromHex("#102030"), Background("#102030"));
            Assert.Equal(Color.Transparent, Background("red"));
            Assert.Equal(Color.Transparent, Background(null));

            var channel = new TvChannel { Key = Guid.Parse("2283842a-8d47-4d52-9d8e-8a2a55b2e868"), IconUrl = "my logo+1.png", Language = "german" };
            var vm = new ChannelViewModel(channel);
            // The icon name is escaped, a space to %20 and a plus to %2B, and appended to a fixed
            // 400x150 image path.
            Assert.Equal("http://tvimages.example/400x150/my%20logo%2B1.png", ((UriImageSource)vm.ImageSource).Uri.AbsoluteUri);
            Assert.Null(new ChannelViewModel(new TvChannel()).ImageSource);
            // The text form is the first ten characters of the key.
            Assert.Equal("2283842a-8", vm.ToString());
            // The language gets a capital first letter, and an empty one becomes null.
            Assert.Equal("German", vm.Language);
            Assert.Null(new ChannelViewModel(new TvChannel { Language = "" }).Language);
        }

        [Fact]
        public void LanguageViewModelNormalisesNames()
        {
            // Names are trimmed and matched to a known language without case, which supplies the
            // canonical spelling and a native name; unknown names keep their trimmed text with no
            // native name, and a blank name throws.
            var german = new LanguageViewModel("  gERMAN ");
            Assert.Equal("German", german.Name);
            Assert.Equal("Deutsch", german.NativeName);
            var unknown = new LanguageViewModel(" klingon ");
            Assert.Equal("klingon", unknown.Name);
            Assert.Null(unknown.NativeName);
            Assert.Throws<ArgumentException>(() => new LanguageViewModel("  "));
        }

        [Fact]
        public void AccessTimeGroupBoundaries()
        {
            var now = DateTime.UtcNow;
            // Boundaries in days: 0 is Today, 1 Yesterday, up to 7 LastWeek, 8 to 30 LastMonth, 31
            // and beyond Older, and a future time Unknown.
            Assert.Equal(AccessTimeGroup.Key.Today, AccessTimeGroup.Which(now));
            Assert.Equal(AccessTimeGroup.Key.Yesterday, AccessTimeGroup.Which(now.AddDays(-1)));
            Assert.Equal(AccessTimeGroup.Key.LastWeek, AccessTimeGroup.Which(now.AddDays(-7)));
            Assert.Equal(AccessTimeGroup.Key.LastMonth, AccessTimeGroup.Which(now.AddDays(-8)));
            Assert.Equal(AccessTimeGroup.Key.LastMonth, AccessTimeGroup.Which(now.AddDays(-30)));
            Assert.Equal(AccessTimeGroup.Key.Older, AccessTimeGroup.Which(now.AddDays(-31)));
            Assert.Equal(AccessTimeGroup.Key.Unknown, AccessTimeGroup.Which(now.AddHours(1)));

            // The last day of the year before: the gap is the day of this year, counted across the year end.
            var gap = DateTime.Now.DayOfYear;
            // On the fifth day of the year the gap is 5, so the expected group is LastWeek.
            var expected = gap == 1 ? AccessTimeGroup.Key.Yesterday : gap <= 7 ? AccessTimeGroup.Key.LastWeek
                : gap <= 30 ? AccessTimeGroup.Key.LastMonth : AccessTimeGroup.Key.Older;
            Assert.Equal(expected, AccessTimeGroup.Which(now.AddDays(-gap)));
            Assert.Equal(AccessTimeGroup.Key.Older, AccessTimeGroup.Which(now.AddYears(-2)));
        }

        [Fact]
        public void ComponentViewModelNamesLicencesAndNeedsAnAbsoluteAddress()
        {
            // Every License value in declaration order maps to a display name, so this list also
            // fixes the order of the enum members.
            var texts = Enum.GetValues(typeof(License)).Cast<License>()
                .Select(l => new ComponentViewModel("c", "a", l, "https://licences.example/" + l).LicenseType);
            Assert.Equal(new[] { "Unknown License", "Apache License v2.0", "Commercial License", "Microsoft .NET Library License",
                "Microsoft Public License", "MIT License", "Proprietary License" }, texts);
            // A value outside the enum falls back to the unknown text.
            Assert.Equal("Unknown License", new ComponentViewModel("c", "a", (License)99, "https://licences.example").LicenseType);
            // A relative address throws, so the licence address must be absolute.
            Assert.Throws<UriFormatException>(() => new ComponentViewModel("c", "a", License.MIT, "LICENSE.md"));
        }

        [Fact]
        public void AspectLayoutMeasuresOnEitherBasisAndCentresAChild()
        {
            var layout = new ArrangedAspectLayout { SelfAspect = 16.0 / 9.0 };
            // With only the width bounded, the height follows from the aspect: 320 / (16 / 9) =
            // 180.
            Assert.Equal(new Size(320, 180), layout.Measure(320, double.PositiveInfinity).Request);
            // With only the height bounded, the width is 90 * 16 / 9 = 160.
            Assert.Equal(new Size(160, 90), layout.Measure(double.PositiveInfinity, 90).Request);
            // With both sides bounded the tighter one wins: 320 wide needs just 180 of the 1000
            // height, and 90 high needs just 160 of the 1000 width.
            Assert.Equal(new Size(320, 180), layout.Measure(320, 1000).Request);
            Assert.Equal(new Size(160, 90), layout.Measure(1000, 90).Request);

            var child = new BoxView();
            AspectLayout.SetAspect(child, 1.0);
            layout.Children.Add(child);
            layout.Arrange(320, 180);
            // A square child in 320 by 180 is limited by the height to 180, and (320 - 180) / 2 =
            // 70 centres it across.
            Assert.Equal(new Rectangle(70, 0, 180, 180), child.Bounds);
        }
    }
}
