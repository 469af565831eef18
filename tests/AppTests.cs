/*
 * Runs the app end to end, one test per behaviour. The constructor copies the served channels.json
 * into a fresh server folder and starts ChannelServer on a free loopback port. Start stops every
 * Phone already running and starts a new one on the same phone folder, so a second Start is a
 * restart that keeps the settings file and the SQLite database. Tests act only through numbered
 * screen lines, touch commands and captured console output, then check the screen texts, the shown
 * page's MainViewModel, the phone's database or the served file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using WelriTro.Common.Models;
using WelriTro.X.Common;
using WelriTro.X.Common.Models;
using WelriTro.X.Common.Pages;
using WelriTro.X.Common.ViewModel;
using Xamarin.Forms;
using Xunit;

// The phone's platform, settings and messaging are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The jobs, run as the README runs them: the app in the phone stand-in against the channel server
    /// stand-in on 127.0.0.1, touched through the printed screen.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folders; the phone
        /// folder outlives every Phone within one test, which is what makes a second Start a
        /// restart.
        /// </summary>
        readonly string serverFolder = Directory.CreateTempSubdirectory().FullName;
        readonly string phoneFolder = Directory.CreateTempSubdirectory().FullName;
        readonly string address;
        readonly HttpListener server;
        readonly List<Phone> phones = new List<Phone>();

        public AppTests()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "channels.json"), Path.Combine(serverFolder, "channels.json"));
            // Binding to port 0 makes the system choose a free port; the listener is stopped at
            // once so that ChannelServer can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            server = ChannelServer.Start(serverFolder, address);
        }

        public void Dispose()
        {
            phones.ForEach(p => p.Stop());
            server.Close();
        }

        /// <summary>
        /// Earlier phones are stopped first because the platform, settings and messaging are one
        /// per process; dismissNotice suits starts that show the update notice, such as the first
        /// one against a new folder.
        /// </summary>
        async Task<Phone> Start(bool dismissNotice = false)
        {
            phones.ForEach(p => p.Stop());
            var phone = await Phone.Start(address, phoneFolder);
            phones.Add(phone);
            if (dismissNotice) await Tap(phone, "OK");
            return phone;
        }

        /// <summary>
        /// Screen lines read as 'N. text'; everything up to the first '. ' is dropped, so '3.
        /// Prairie Sports' gives 'Prairie Sports', and list positions stay one below the screen
        /// numbers.
        /// </summary>
        static List<string> Texts(Phone phone) => phone.Screen().Select(l => l.Substring(l.IndexOf(". ") + 2)).ToList();

        static Task Touch(Phone phone, string verb, string text, int offset = 0)
        {
            // IndexOf takes the first line with exactly this text, and the 0-based index becomes
            // the 1-based screen number; an offset aims at a later line, e.g. 'Wi-Fi only' at
            // index 7 with offset 1 sends 'tap 9'.
            var index = Texts(phone).IndexOf(text);
            Assert.True(index >= 0, $"'{text}' is not on the screen");
            return phone.Touch($"{verb} {index + 1 + offset}");
        }

        static Task Tap(Phone phone, string text, int offset = 0) => Touch(phone, "tap", text, offset);

        static async Task Drawer(Phone phone, string entry)
        {
            await Tap(phone, "[ic_menu_white_24dp.png]");
            await Tap(phone, entry);
        }

        static MainViewModel ViewModel(Phone phone) => (MainViewModel)phone.Shown.BindingContext;

        SQLiteConnection Database() => new SQLiteConnection(Path.Combine(phoneFolder, "channels.db3"));

        /// <summary>
        /// Output is captured only while the touches run, and the finally restores the console
        /// writer even when a touch or assertion throws.
        /// </summary>
        static async Task<string> Printed(Func<Task> touches)
        {
            var screen = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try { await touches(); }
            finally { Console.SetOut(screen); }
            return printed.ToString();
        }

        /// <summary>
        /// ChannelServer serves this file, so an edit is seen by the next Start's download, which
        /// the sync test relies on.
        /// </summary>
        void EditServedChannels(Action<JArray> edit)
        {
            var file = Path.Combine(serverFolder, "channels.json");
            var channels = JArray.Parse(File.ReadAllText(file));
            edit(channels);
            File.WriteAllText(file, channels.ToString());
        }

        [Fact]
        public async Task StartShowsTheServedChannelsAndTheUpdateNotice()
        {
            // A new phone folder has nothing stored, so all six served channels count as added.
            var screen = Texts(await Start());

            Assert.Contains("Harbour News 24", screen);
            Assert.Contains("Vallée Info", screen);
            Assert.Contains("Channels were updated.", screen);
            Assert.Contains("Added: 6 / Updated: 0 / Removed: 0 / Total Channels: 6", screen);
        }

        [Fact]
        public async Task SyncReplacesTheStoredChannelsAndCountsTheChanges()
        {
            await Start();
            // A rename and a language change are two updates, and dropping the sixth entry (Vallée
            // Info, as the assertions show) is one removal, leaving 5.
            EditServedChannels(channels =>
            {
                channels[0]["name"] = "Harbour News 25";
                channels[1]["lang"] = "french";
                channels.RemoveAt(5);
            });

            var screen = Texts(await Start());
            Assert.Contains("Added: 0 / Updated: 2 / Removed: 1 / Total Channels: 5", screen);
            Assert.Contains("Harbour News 25", screen);
            Assert.DoesNotContain("Vallée Info", screen);
            Assert.NotNull(AppSettings.LastSuccessfulSyncUtc);

            // A third start downloads an unchanged list, so no notice appears; the names are
            // compared sorted because row order in the table is not relied on.
            var unchanged = Texts(await Start());
            Assert.DoesNotContain("Channels were updated.", unchanged);
            using var db = Database();
            Assert.Equal(new[] { "Alpenwelle Kultur", "Canal Lumière", "Harbour News 25", "Prairie Sports", "Rheinblick TV" },
                db.Table<TvChannel>().ToList().Select(c => c.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task FailedDownloadKeepsTheStoredChannels()
        {
            await Start();
            // With the listener stopped the next download fails, and the channels stored by the
            // first start must stay listed with no update notice.
            server.Stop();

            var screen = Texts(await Start());
            Assert.Contains("Harbour News 24", screen);
            Assert.Contains("Vallée Info", screen);
            Assert.DoesNotContain("Channels were updated.", screen);
        }

        [Fact]
        public async Task SearchNarrowsAndClearsTheHomeList()
        {
            var phone = await Start(dismissNotice: true);
            // Searching from the History list returns to Home mode, and 'nEwS' still matches
            // 'Harbour News 24', so the match ignores case.
            await Drawer(phone, "History");

            await Tap(phone, "[ic_search_white_24dp.png]");
            await phone.Touch("type nEwS");
            var narrowed = Texts(phone);
            Assert.Equal(NavMode.Home, ViewModel(phone).NavMode);
            Assert.Contains("Harbour News 24", narrowed);
            Assert.DoesNotContain("Prairie Sports", narrowed);

            // Clearing sets SearchText to null rather than empty and brings back the full list.
            await Tap(phone, "[ic_clear_white_24dp.png]");
            Assert.Null(ViewModel(phone).SearchText);
            Assert.Contains("Prairie Sports", Texts(phone));
        }

        [Fact]
        public async Task LanguageTapShowsThatLanguagesChannels()
        {
            var phone = await Start(dismissNotice: true);
            await Drawer(phone, "Languages");
            var languages = Texts(phone);
            // Skip(5) drops the lines above the list; each language takes two lines, its English
            // name and then its own name.
            Assert.Equal(new[] { "English", "English", "German", "Deutsch", "French", "Français" }, languages.Skip(5));

            await Tap(phone, "German");
            var filtered = Texts(phone);
            Assert.Equal(NavMode.Filtered, ViewModel(phone).NavMode);
            Assert.Contains("Rheinblick TV", filtered);
            Assert.Contains("Alpenwelle Kultur", filtered);
            Assert.DoesNotContain("Harbour News 24", filtered);
        }

        [Fact]
        public async Task TappingAChannelPlaysItAndStoresItsHistory()
        {
            var phone = await Start(dismissNotice: true);
            // While nothing plays, a tap on the video puts a new player in place, bound as the old one.
            var player = phone.Shown.FindByName<Octane.Xam.VideoPlayer.VideoPlayer>("VideoPlayer");
            await Tap(phone, "[video] Idle volume 100 ");
            Assert.NotSame(player, ((ContentView)phone.Shown.FindByName("VideoContainer")).Content);

            // Single also shows that the earlier tap on the idle video stored no history row; only
            // the channel tap did.
            await Tap(phone, "Prairie Sports");
            Assert.Contains("[video] Playing volume 100 http://streams.example/prairie-sports.m3u8", Texts(phone));
            Assert.Equal(Octane.Xam.VideoPlayer.Constants.PlayerState.Playing, ViewModel(phone).PlayerState);
            var channel = ViewModel(phone).SelectedChannel;
            Assert.Equal("Prairie Sports", channel.Name);

            using var db = Database();
            var row = Assert.Single(db.Table<RecentChannel>().ToList());
            Assert.Equal(channel.Key, row.Key);
            Assert.Equal(channel.LastAccessed, row.Accessed);
            Assert.True(DateTime.UtcNow - row.Accessed < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public async Task WifiOnlyAsksBeforePlayingWithoutWifi()
        {
            var phone = await Start(dismissNotice: true);
            await Tap(phone, "[ic_menu_white_24dp.png]");
            // Offset 1 taps the line after the 'Wi-Fi only' label, its switch.
            await Tap(phone, "Wi-Fi only", 1);
            Assert.True(WelriTro.X.Common.Helpers.Settings.WifiOnly);

            // No dismissNotice here: the served channels have not changed since the first start,
            // so the restart shows no update notice.
            phone = await Start();

            // With Wi-Fi only on, a channel tap asks first: Cancel leaves VideoSource null, Play
            // sets it to the channel's stream.
            await Tap(phone, "Rheinblick TV");
            Assert.Contains("Play", Texts(phone));
            await Tap(phone, "Cancel");
            Assert.Null(ViewModel(phone).VideoSource);

            await Tap(phone, "Rheinblick TV");
            await Tap(phone, "Play");
            Assert.Equal("http://streams.example/rheinblick.m3u8", ViewModel(phone).VideoSource.ToString());
        }

        [Fact]
        public async Task LaunchMutedStartsMutedAndUnmutingRestoresTheVolume()
        {
            var phone = await Start(dismissNotice: true);
            Assert.False(ViewModel(phone).IsMuted);
            await Tap(phone, "[ic_menu_white_24dp.png]");
            // The 'Launch muted' switch is checked after a restart, where the player line shows
            // volume 0; clearing IsMuted brings the player's Volume back to 100.
            await Tap(phone, "Launch muted", 1);

            phone = await Start();
            var player = phone.Shown.FindByName<Octane.Xam.VideoPlayer.VideoPlayer>("VideoPlayer");
            Assert.True(ViewModel(phone).IsMuted);
            Assert.Contains("[video] Idle volume 0 ", Texts(phone));
            ViewModel(phone).IsMuted = false;
            Assert.Equal(100, player.Volume);
        }

        [Fact]
        public async Task HistoryGroupsEachChannelAtItsLatestAccessAfterARestart()
        {
            // The first start creates the database and the channel rows, so their keys can be
            // looked up for the history rows inserted below.
            await Start();
            var now = DateTime.UtcNow;
            using (var db = Database())
            {
                var keys = db.Table<TvChannel>().ToList().ToDictionary(c => c.Name, c => c.Key);
                // Against now: -1 and -2 minutes fall under Today, -1 day under Yesterday, -3 days
                // under Last Week and -40 days under Older; Canal Lumière's -20-day row gives way
                // to its -2-minute one, so it is listed once, under Today.
                db.InsertAll(new[]
                {
                    new RecentChannel(keys["Prairie Sports"], now.AddDays(-40)),
                    new RecentChannel(keys["Rheinblick TV"], now.AddDays(-3)),
                    new RecentChannel(keys["Canal Lumière"], now.AddDays(-20)),
                    new RecentChannel(keys["Canal Lumière"], now.AddMinutes(-2)),
                    new RecentChannel(keys["Vallée Info"], now.AddMinutes(-1)),
                    new RecentChannel(keys["Harbour News 24"], now.AddDays(-1)),
                });
            }

            var phone = await Start();
            await Drawer(phone, "History");
            // The filter drops image lines and each row's language label, leaving only headers and
            // names; inside Today the newer access comes first.
            var history = Texts(phone).Skip(5).Where(t => !t.StartsWith("[") && t != "English" && t != "German" && t != "French");
            Assert.Equal(new[] { "Today", "Vallée Info", "Canal Lumière", "Yesterday", "Harbour News 24", "Last Week", "Rheinblick TV", "Older", "Prairie Sports" }, history);
        }

        [Fact]
        public async Task FavouriteIsKeptAcrossARestartAndRemoved()
        {
            var phone = await Start(dismissNotice: true);
            // A swipe shows the row's swipe view, whose empty-heart icon marks the channel
            // favourite; after the restart, the filled heart removes it from the list, the view
            // model and the FavoriteChannel table.
            await Touch(phone, "swipe", "Canal Lumière");
            await Tap(phone, "[ic_favorite_border_white_36dp.png]");
            Assert.True(ViewModel(phone).FavoriteChannels.Single().IsFavorite);

            phone = await Start();
            await Drawer(phone, "Favorites");
            Assert.Contains("Canal Lumière", Texts(phone));
            await Touch(phone, "swipe", "Canal Lumière");
            await Tap(phone, "[ic_favorite_white_36dp.png]");

            Assert.DoesNotContain("Canal Lumière", Texts(phone));
            Assert.False(ViewModel(phone).Channels.Single(c => c.Name == "Canal Lumière").IsFavorite);
            using var db = Database();
            Assert.Empty(db.Table<FavoriteChannel>().ToList());
        }

        [Fact]
        public async Task DrawerPicksTheListAndBackGoesHomeThenCloses()
        {
            var phone = await Start();
            // The first start shows the update notice, and back closes the notice before anything
            // else.
            await phone.Touch("back");
            Assert.DoesNotContain("Channels were updated.", Texts(phone));

            await Drawer(phone, "History");
            Assert.Equal(NavMode.History, ViewModel(phone).NavMode);
            // Picking an entry closes the drawer, so its switch labels are off the screen.
            Assert.DoesNotContain("Wi-Fi only", Texts(phone));
            await phone.Touch("back");
            Assert.Equal(NavMode.Home, ViewModel(phone).NavMode);

            await Drawer(phone, "Languages");
            await Tap(phone, "French");
            // Back steps from a filtered language list to the language list, then to Home, and
            // only back from Home closes the app.
            await phone.Touch("back");
            Assert.Equal(NavMode.Language, ViewModel(phone).NavMode);
            await phone.Touch("back");
            Assert.Equal(NavMode.Home, ViewModel(phone).NavMode);
            Assert.False(phone.Closed);
            await phone.Touch("back");
            Assert.True(phone.Closed);
        }

        [Fact]
        public async Task NoticesAnswerThroughTheirButtonsAndAreReplaced()
        {
            var phone = await Start(dismissNotice: true);
            var answers = new List<bool?>();
            // Each notice answers through answers.Add: true for its first button, false for its
            // second, null when it goes away without either.
            void Notify(string title, string secondary = "No") => MessagingCenter.Send(ViewModel(phone), Message.UserNotification,
                new UserNotificationMessage(title, "Text", "Yes", secondary, answers.Add));

            Notify("First");
            Assert.Contains("Text", Texts(phone));
            await Tap(phone, "Yes");
            Notify("Second");
            await Tap(phone, "No");
            Notify("Third");
            var box = phone.Shown.FindByName<BoxView>("userNotificationBox");
            // A tap on userNotificationBox dismisses the third notice with null.
            box.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(box);
            // A notice sent while another is shown replaces it, and the replaced one answers null;
            // with a null second text no second button appears, and back then answers null.
            Notify("Replaced");
            Notify("Only", secondary: null);
            var screen = Texts(phone);
            Assert.Contains("Only", screen);
            Assert.DoesNotContain("No", screen);
            await phone.Touch("back");
            Assert.Equal(new bool?[] { true, false, null, null, null }, answers);

            // With a null first button text, no 'OK' button is shown.
            MessagingCenter.Send(ViewModel(phone), Message.UserNotification, new UserNotificationMessage("Silent", "Text", null));
            Assert.DoesNotContain("OK", Texts(phone));
        }

        [Fact]
        public async Task RotationShowsOnlyTheVideoInLandscape()
        {
            var phone = await Start(dismissNotice: true);
            // Rotating to landscape prints only the title bar change and leaves the video line as
            // the only screen line; rotating back restores the bar and the list.
            var printed = await Printed(() => phone.Touch("rotate"));
            Assert.Equal("title bar: hidden", printed.Trim());
            Assert.Equal(new[] { "[video] Idle volume 100 " }, Texts(phone));

            printed = await Printed(() => phone.Touch("rotate"));
            Assert.Equal("title bar: shown", printed.Trim());
            Assert.Contains("Harbour News 24", Texts(phone));
        }

        [Fact]
        public async Task AboutListsTheComponentsAndOpensALicence()
        {
            var phone = await Start(dismissNotice: true);
            await Drawer(phone, "About");
            Assert.IsType<AboutPage>(phone.Shown);
            var screen = Texts(phone);
            // Three lines per component (name, author, licence) and nothing else on the page.
            Assert.Equal(new AboutViewModel().Components.Count * 3, screen.Count);
            Assert.Equal(new[] { "Newtonsoft.Json", "James Newton-King", "MIT License" }, screen.SkipWhile(t => t != "Newtonsoft.Json").Take(3));

            // Tapping a component opens its licence address, which the phone prints.
            var printed = await Printed(() => Tap(phone, "Newtonsoft.Json"));
            Assert.Equal("open: https://raw.githubusercontent.com/JamesNK/Newtonsoft.Json/master/LICENSE.md", printed.Trim());

            await phone.Touch("back");
            Assert.IsType<MainPage>(phone.Shown);
            Assert.Contains("Harbour News 24", Texts(phone));
        }

        [Fact]
        public async Task ShareAndRateReachThePhone()
        {
            var phone = await Start(dismissNotice: true);
            var printed = await Printed(async () =>
            {
                await Drawer(phone, "Share");
                await Tap(phone, "Rate");
            });
            // The shared message's Url is AndroidUrl, printed last on the share line, and the rate
            // entry's store review line is the last output.
            Assert.Contains($"{AppSettings.AndroidUrl}\n", printed);
            Assert.EndsWith("store review: com.IxreTix.WelriTro\n", printed);
        }

        [Fact]
        public async Task DataReadsTheChannelTable()
        {
            // No phone runs here; only the platform is set up and ApiAddress pointed at the
            // server, so Data is called directly.
            Phone.SetUpPlatform();
            AppSettings.ApiAddress = address;
            // The table the app reads is named by the JsonObject title of its Channel model.
            var table = Path.Combine(serverFolder, typeof(Channel).GetCustomAttribute<JsonObjectAttribute>().Title + ".json");
            File.WriteAllText(table,
                "[{\"id\": 7, \"guid\": \"2283842a-8d47-4d52-9d8e-8a2a55b2e868\", \"active\": true, \"name\": \"Kanal Sieben\", \"language\": \"german\", \"server\": \"s1\"}]");

            var data = new Data();
            var channel = Assert.Single(await data.GetChannels());
            Assert.Equal((7L, "Kanal Sieben", "german", "s1", true), (channel.Id, channel.Name, channel.Language, channel.Server, channel.Active));
            Assert.Equal(Guid.Parse("2283842a-8d47-4d52-9d8e-8a2a55b2e868"), channel.Guid);

            // The disposed Data throws ObjectDisposedException, and with the table file deleted a
            // fresh Data fails with an exception of any type.
            data.Dispose();
            await Assert.ThrowsAsync<ObjectDisposedException>(() => data.GetChannels());
            File.Delete(table);
            using var missing = new Data();
            await Assert.ThrowsAnyAsync<Exception>(() => missing.GetChannels());
        }
    }
}
