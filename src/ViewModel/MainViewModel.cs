/*
 * Holds the main page's state: channels, favourites and history are read from a local SQLite file
 * into view models, then the stored channels are replaced by the service's list when it differs.
 * allChannels is the master list; the search, language, favourite and history lists are drawn from
 * it, and LoadChannels rebuilds them as new collections. Play and ToggleFavorite then edit the
 * history and favourites in place while writing to the database. InitializeAsync must have opened
 * db before a channel is played or a favourite toggled. UninitializeAsync closes db, and the next
 * InitializeAsync reopens it and reloads the lists. Navigation is one NavMode value that the
 * commands, SelectedLanguage and Backward set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Octane.Xam.VideoPlayer.Constants;
using Octane.Xam.VideoPlayer.Media;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Plugin.StoreReview;
using SQLite;
using WelriTro.Common.Models;
using WelriTro.X.Common.Helpers;
using WelriTro.X.Common.Interfaces;
using WelriTro.X.Common.Models;
using WelriTro.X.Common.Pages;
using Xamarin.Forms;

namespace WelriTro.X.Common.ViewModel
{
    /// <summary>
    /// The main page's state: the channel lists kept in SQLite and synced from the channels service,
    /// navigation between the lists, and playback.
    /// </summary>
    public class MainViewModel : ViewModelBase, IInitable, INavigationHandler, IOrientationObserver, IVolumeControl
    {
        private readonly IChannelsService channelsService;
        private SQLiteConnection db;
        /// <summary>
        /// The latest initialization run, handed back to callers while it is still running.
        /// </summary>
        private Task initialization;
        /// <summary>
        /// Every stored channel in table order. Search, language filter, favourites and history all
        /// point at these same instances.
        /// </summary>
        private List<ChannelViewModel> allChannels = new List<ChannelViewModel>();

        private ObservableCollection<ChannelViewModel> channels = new ObservableCollection<ChannelViewModel>();
        private ObservableCollection<LanguageViewModel> languages = new ObservableCollection<LanguageViewModel>();
        private ObservableCollection<ChannelViewModel> filteredChannels = new ObservableCollection<ChannelViewModel>();
        private ObservableCollection<ChannelViewModel> favoriteChannels = new ObservableCollection<ChannelViewModel>();
        private ObservableCollection<RecentChannelViewModel> recentChannels = new ObservableCollection<RecentChannelViewModel>();
        private NavMode navMode;
        private string searchText;
        private LanguageViewModel selectedLanguage;
        private ChannelViewModel selectedChannel;
        private VideoSource videoSource;
        private PlayerState playerState;
        private int volume = 100;
        /// <summary>
        /// The level IsMuted restores on unmute. A start that is launch-muted saves 100 here, so
        /// unmuting gives full volume.
        /// </summary>
        private int volumeBeforeMute = 100;
        private bool isPortrait = true;

        public MainViewModel(IChannelsService channelsService)
        {
            this.channelsService = channelsService;

            ToggleFavoriteCommand = new RelayCommand<ChannelViewModel>(ToggleFavorite);
            NavigateCommand = new RelayCommand<NavMode>(mode => NavMode = mode);
            AboutCommand = new RelayCommand(() => MessagingCenter.Send(this, Message.NavigateToPage, new NavigateToPageMessage(typeof(AboutPage), true)));
            ShareCommand = new RelayCommand(() => CrossShare.Current.Share(new ShareMessage { Title = "WelriTro", Text = "Watch TV channels with WelriTro", Url = AppSettings.AppStoreUrl }));
            RateCommand = new RelayCommand(() => CrossStoreReview.Current.OpenStoreReviewPage(AppSettings.AppId));

            // This goes through IsMuted, so with LaunchMuted on, 100 is saved in volumeBeforeMute
            // before Volume drops to 0.
            IsMuted = Settings.LaunchMuted;
        }

        /// <summary>
        /// NavMode.Filtered has no entry here; it is reached only by choosing a language.
        /// </summary>
        public ObservableCollection<ViewViewModel> Views { get; } = new ObservableCollection<ViewViewModel>
        {
            new ViewViewModel("Home", "ic_home_white_24dp.png", NavMode.Home),
            new ViewViewModel("Languages", "ic_language_white_24dp.png", NavMode.Language),
            new ViewViewModel("History", "ic_history_white_24dp.png", NavMode.History),
            new ViewViewModel("Favorites", "ic_favorite_white_24dp.png", NavMode.Favorite),
        };

        /// <summary>
        /// Each list is replaced rather than cleared, and Set raises PropertyChanged so bindings
        /// move to the new collection.
        /// </summary>
        public ObservableCollection<ChannelViewModel> Channels { get { return channels; } private set { Set(ref channels, value); } }
        public ObservableCollection<LanguageViewModel> Languages { get { return languages; } private set { Set(ref languages, value); } }
        public ObservableCollection<ChannelViewModel> FilteredChannels { get { return filteredChannels; } private set { Set(ref filteredChannels, value); } }
        public ObservableCollection<ChannelViewModel> FavoriteChannels { get { return favoriteChannels; } private set { Set(ref favoriteChannels, value); } }
        public ObservableCollection<RecentChannelViewModel> RecentChannels { get { return recentChannels; } private set { Set(ref recentChannels, value); } }

        public NavMode NavMode { get { return navMode; } set { Set(ref navMode, value); } }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Set returns false for the same text, so only a real change rebuilds Channels.
                if (Set(ref searchText, value))
                    UpdateChannels();
            }
        }

        public LanguageViewModel SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                // Unlike SearchText, there is no change check: choosing the same language again
                // still rebuilds the list and goes to Filtered. Null gives an empty list.
                Set(ref selectedLanguage, value);
                UpdateFilteredChannels();
                NavMode = NavMode.Filtered;
            }
        }

        /// <summary>
        /// Setting a channel plays it; with Wi-Fi only on and no Wi-Fi, the user is asked first.
        /// </summary>
        public ChannelViewModel SelectedChannel
        {
            get { return selectedChannel; }
            set
            {
                // Null skips the check and only clears the selection. On Cancel the callback does
                // nothing, so selectedChannel keeps its previous value.
                if (value != null && Settings.WifiOnly && !CrossConnectivity.Current.ConnectionTypes.Contains(ConnectionType.WiFi))
                {
                    MessagingCenter.Send(this, Message.UserNotification, new UserNotificationMessage(
                        "No Wi-Fi connection", "Wi-Fi only is on. Play this channel anyway?", "Play", "Cancel",
                        play => { if (play == true) Play(value); }));
                    return;
                }
                // Play stores the value itself, so the Wi-Fi branch can store it later from the
                // callback.
                Play(value);
            }
        }

        public VideoSource VideoSource { get { return videoSource; } set { Set(ref videoSource, value); } }
        public bool AutoPlay { get { return true; } }
        public PlayerState PlayerState { get { return playerState; } set { Set(ref playerState, value); } }

        public int Volume
        {
            get { return volume; }
            set
            {
                // IsMuted is derived from Volume, so every real volume change also announces it.
                if (Set(ref volume, value))
                    RaisePropertyChanged(nameof(IsMuted));
            }
        }

        public bool IsMuted
        {
            get { return Volume == 0; }
            set
            {
                // Example: at Volume 60, muting saves 60 and sets 0, and unmuting sets 60 again. A
                // volume dragged to 0 counts as muted without saving, so unmuting restores the
                // last saved level.
                if (value == IsMuted) return;
                if (value) volumeBeforeMute = Volume;
                Volume = value ? 0 : volumeBeforeMute;
            }
        }

        public bool LaunchMuted
        {
            get { return Settings.LaunchMuted; }
            // The constructor reads this setting only once, so changing it neither mutes nor
            // unmutes now.
            set { Settings.LaunchMuted = value; RaisePropertyChanged(); }
        }

        public bool WifiOnly
        {
            get { return Settings.WifiOnly; }
            // Read on each channel selection, so the change applies from the next one.
            set { Settings.WifiOnly = value; RaisePropertyChanged(); }
        }

        public bool IsPortrait { get { return isPortrait; } private set { Set(ref isPortrait, value); } }

        public RelayCommand<ChannelViewModel> ToggleFavoriteCommand { get; private set; }
        public RelayCommand<NavMode> NavigateCommand { get; private set; }
        public RelayCommand AboutCommand { get; private set; }
        public RelayCommand ShareCommand { get; private set; }
        public RelayCommand RateCommand { get; private set; }

        public void OrientationChangedHandler(bool isPortrait)
        {
            IsPortrait = isPortrait;
            // The title bar is shown in portrait and hidden in landscape.
            DependencyService.Get<ITitleBarService>().Toggle(isPortrait);
        }

        /// <summary>
        /// Returns true only at Home. Otherwise it steps back and returns false: Filtered goes to
        /// Language, and Language, History and Favorite go to Home.
        /// </summary>
        public bool Backward()
        {
            switch (NavMode)
            {
                case NavMode.Home:
                    return true;
                case NavMode.Filtered:
                    NavMode = NavMode.Language;
                    return false;
                default:
                    NavMode = NavMode.Home;
                    return false;
            }
        }

        /// <summary>
        /// Opens the database and loads the lists once, then syncs the channels. A call made while a
        /// run is going gets that run's task.
        /// </summary>
        public Task InitializeAsync()
        {
            // A finished run, faulted or not, is replaced by a new one, so each call after the
            // last run ended syncs again.
            if (initialization == null || initialization.IsCompleted)
                initialization = RunInitializeAsync();
            return initialization;
        }

        public Task UninitializeAsync()
        {
            db?.Close();
            db = null;
            return Task.CompletedTask;
        }

        private async Task RunInitializeAsync()
        {
            // Null on the first call and after UninitializeAsync; later calls only sync.
            if (db == null)
            {
                db = new SQLiteConnection(DependencyService.Get<IFileHelper>().GetLocalFilePath("channels.db3"));
                // These calls create missing tables and leave existing rows in place.
                db.CreateTable<TvChannel>();
                db.CreateTable<FavoriteChannel>();
                db.CreateTable<RecentChannel>();
                // The stored lists are shown before the download is awaited.
                LoadChannels();
            }

            // The service answers any failure with an empty list; the stored channels then stay.
            var downloaded = await channelsService.GetChannels();
            // An empty answer can therefore never clear the stored channels.
            if (downloaded.Count == 0) return;

            var diff = new DbDiffInfo(db.Table<TvChannel>(), downloaded);
            if (diff.HasChanges)
            {
                // The transaction rolls the delete back if the insert fails, so the table never
                // stays empty. Favourite and history rows are kept and rejoined by Key.
                db.RunInTransaction(() =>
                {
                    db.DeleteAll<TvChannel>();
                    db.InsertAll(downloaded);
                });
                LoadChannels();
                MessagingCenter.Send(this, Message.DbUpdated, new DbUpdateMessage(diff.Total, diff.OldTotal, diff.Added, diff.Updated, diff.Deleted));
            }

            // Recorded on every non-empty download, whether or not anything changed.
            AppSettings.LastSuccessfulSyncUtc = DateTime.UtcNow;
            await AppSettings.ForceSaveAsync();
        }

        /// <summary>
        /// Rebuilds the view models from the tables; favourites and history join the channels by Key.
        /// </summary>
        private void LoadChannels()
        {
            // Each reload makes new view model instances. Two channels with the same Key make
            // ToDictionary throw.
            allChannels = db.Table<TvChannel>().ToList().Select(c => new ChannelViewModel(c)).ToList();
            var byKey = allChannels.ToDictionary(c => c.Key);

            // Favourites whose channel is gone are skipped but stay in their table.
            foreach (var favorite in db.Table<FavoriteChannel>().ToList())
                if (byKey.TryGetValue(favorite.Key, out var channel))
                    channel.IsFavorite = true;

            // Keeps one row per channel, its latest access, in the order keys first appear.
            // Example: rows (A,10:00), (B,10:05), (A,10:10) give A at 10:10, then B at 10:05.
            var latest = db.Table<RecentChannel>().ToList()
                .Where(r => byKey.ContainsKey(r.Key))
                .GroupBy(r => r.Key)
                .Select(g => g.OrderByDescending(r => r.Accessed).First())
                .ToList();
            foreach (var recent in latest)
                byKey[recent.Key].LastAccessed = recent.Accessed;

            // The old rows are cleaned up before the list that holds them is dropped.
            foreach (var discarded in RecentChannels) discarded.Cleanup();
            RecentChannels = new ObservableCollection<RecentChannelViewModel>(latest.Select(r => new RecentChannelViewModel(byKey[r.Key], r.Accessed)));
            FavoriteChannels = new ObservableCollection<ChannelViewModel>(allChannels.Where(c => c.IsFavorite));
            // Blank languages are dropped, and duplicates are removed with the comparer
            // UpdateFilteredChannels uses, so each language shown yields its channels. Distinct
            // keeps the first spelling seen.
            Languages = new ObservableCollection<LanguageViewModel>(allChannels
                .Select(c => c.Language)
                .Where(l => !string.IsNullOrWhiteSpace(l))
                .Distinct(new Comparers.StringComparer(false))
                .Select(l => new LanguageViewModel(l)));
            // Both lists are rebuilt with the current search text and language. The language is
            // matched by name, so a kept LanguageViewModel still works after reload.
            UpdateChannels();
            UpdateFilteredChannels();
        }

        private void UpdateChannels()
        {
            // The search is a case-insensitive substring match: "bbc" finds "BBC One". Empty or
            // null text shows everything, and unnamed channels never match.
            Channels = new ObservableCollection<ChannelViewModel>(string.IsNullOrEmpty(SearchText)
                ? allChannels
                : allChannels.Where(c => c.Name != null && c.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        private void UpdateFilteredChannels()
        {
            var comparer = new Comparers.StringComparer(false);
            // With no language chosen the list is empty.
            FilteredChannels = new ObservableCollection<ChannelViewModel>(
                allChannels.Where(c => SelectedLanguage != null && comparer.Equals(c.Language, SelectedLanguage.Name)));
        }

        private void Play(ChannelViewModel channel)
        {
            // This sets the field and raises SelectedChannel without the setter's Wi-Fi check.
            // Null only clears the selection; VideoSource keeps the last channel.
            Set(nameof(SelectedChannel), ref selectedChannel, channel);
            if (channel == null) return;

            VideoSource = VideoSource.FromUri(channel.VideoUrl);

            var accessed = DateTime.UtcNow;
            // Every play adds a history row. LoadChannels later keeps only the latest one per
            // channel.
            db.Insert(new RecentChannel(channel.Key, accessed));
            channel.LastAccessed = accessed;

            // The channel's existing history row is removed and a new one is added, so the most
            // recent play is last.
            var previous = RecentChannels.FirstOrDefault(r => r.Key == channel.Key);
            if (previous != null)
                RecentChannels.Remove(previous);
            previous?.Cleanup();
            RecentChannels.Add(new RecentChannelViewModel(channel, accessed));
        }

        private void ToggleFavorite(ChannelViewModel item)
        {
            // A history row stands for its channel.
            var channel = (item as RecentChannelViewModel)?.Reference ?? item;
            // The flag is flipped first; the database and the list then follow its new value.
            channel.IsFavorite = !channel.IsFavorite;
            if (channel.IsFavorite)
            {
                // InsertOrReplace keeps at most one favourite row per key.
                db.InsertOrReplace(new FavoriteChannel(channel.Key));
                FavoriteChannels.Add(channel);
            }
            else
            {
                // This deletes the FavoriteChannel whose primary key equals the channel's Key.
                db.Delete<FavoriteChannel>(channel.Key);
                FavoriteChannels.Remove(channel);
            }
        }
    }
}
