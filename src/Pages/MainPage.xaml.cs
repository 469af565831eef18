/*
 * Code-behind for the main page. The constructor gives the four channel lists one item template
 * and one swipe template, sorts them by name or by access time, and groups the history list into
 * access-time buckets. OnAppearing subscribes to orientation, database-update, notification and
 * navigation messages, hooks the view model's PropertyChanged and initializes it; OnDisappearing
 * undoes each of these steps and pauses the video. One overlay shows one message at a time and
 * keeps its callback in userAction until a button tap, overlay tap, back press or newer message
 * resolves it. Item taps hand the chosen channel or language to the view model.
 */
using System;
using Syncfusion.ListView.XForms;
using System.ComponentModel;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeviceOrientation.Forms.Plugin.Abstractions;
using Syncfusion.DataSource;
using WelriTro.X.Common.Comparers;
using WelriTro.X.Common.Interfaces;
using WelriTro.X.Common.Models;
using WelriTro.X.Common.ViewModel;
using Octane.Xam.VideoPlayer.Constants;
using Octane.Xam.VideoPlayer.Events;
using Octane.Xam.VideoPlayer;
using System.Threading.Tasks;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace WelriTro.X.Common.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private const double AspectRatio9x16 = 9.0d / 16.0d;
        private const double AspectRatio16x9 = 16.0d / 9.0d;

        /// <summary>
        /// Callback of the message now on screen. It is called once, with true for the primary
        /// button, false for the secondary button, or null when the message is dismissed or
        /// replaced.
        /// </summary>
        private Action<bool?> userAction;

        public MainPage()
        {
            InitializeComponent();

            // A single template instance serves all four channel lists, and the page is passed in
            // parentValues so its resources are searched first.
            var channelTemplate = new DataTemplate(new ChannelItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            var swipeTemplate = new DataTemplate(CreateFavoriteItemView);
            foreach (var list in new[] { allChannelsList, recentList, favoritesList, filteredList })
            {
                list.ItemTemplate = channelTemplate;
                list.RightSwipeTemplate = swipeTemplate;
            }
            languagesList.ItemTemplate = CreateLanguageTemplate();
            recentList.GroupHeaderTemplate = CreateGroupHeaderTemplate();

            // Compares Name by current culture, ignoring case, so "alpha" and "Alpha" sort as
            // equal; the same comparer instance sorts both the all-channels list and the filtered
            // list.
            var byName = new ChannelViewModelComparer<string>(System.StringComparer.CurrentCultureIgnoreCase, c => c.Name);
            allChannelsList.DataSource.SortDescriptors.Add(new SortDescriptor { Comparer = byName });
            filteredList.DataSource.SortDescriptors.Add(new SortDescriptor { Comparer = byName });
            // Favorites are ordered by LastAccessed, using the same DateTimeComparer setting as
            // the history list below.
            favoritesList.DataSource.SortDescriptors.Add(new SortDescriptor { Comparer = new ChannelViewModelComparer<DateTime?>(new DateTimeComparer(true), c => c.LastAccessed) });
            // History rows hide the channel's members, so they are read through RecentChannelViewModel.
            recentList.DataSource.GroupDescriptors.Add(new GroupDescriptor
            {
                KeySelector = item => GroupHeader(((RecentChannelViewModel)item).AccessTimeKey),
                Comparer = new GroupResultComparer<GroupHeaderViewModel>(header => header.Rank)
            });
            // Inside each access-time group, rows are ordered by Accessed. The cast assumes every
            // item in recentList is a RecentChannelViewModel; any other item throws
            // InvalidCastException.
            recentList.DataSource.SortDescriptors.Add(new SortDescriptor { Comparer = new ChannelViewModelComparer<DateTime?>(new DateTimeComparer(true), c => ((RecentChannelViewModel)c).Accessed) });
        }

        /// <summary>
        /// Maps each of the five access-time keys to its header. Any other value, such as an
        /// out-of-range integer cast to the enum, gets the Invalid header.
        /// </summary>
        private static GroupHeaderViewModel GroupHeader(AccessTimeGroup.Key key)
        {
            switch (key)
            {
                case AccessTimeGroup.Key.Today: return GroupHeaderViewModel.Today;
                case AccessTimeGroup.Key.Yesterday: return GroupHeaderViewModel.Yesterday;
                case AccessTimeGroup.Key.LastWeek: return GroupHeaderViewModel.LastWeek;
                case AccessTimeGroup.Key.LastMonth: return GroupHeaderViewModel.LastMonth;
                case AccessTimeGroup.Key.Older: return GroupHeaderViewModel.Older;
                default: return GroupHeaderViewModel.Invalid;
            }
        }

        private sealed partial class ChannelItemTemplate
        {
            /// <summary>
            /// The elements whose resources the template looks in before the application's.
            /// </summary>
            internal object[] parentValues;
        }

        /// <summary>
        /// Hard cast: this throws if BindingContext is a different type. The item-tap handlers
        /// depend on it.
        /// </summary>
        private MainViewModel ViewModel => (MainViewModel)BindingContext;

        #region User Notification

        private void ShowMessage(UserNotificationMessage msg)
        {
            // A message that is still pending is resolved with null before it is replaced, so its
            // sender always gets an answer.
            userAction?.Invoke(null);

            userNotificationTitle.Text = msg.Title;
            userNotificationText.Text = msg.Message;

            // Without PrimaryText both buttons are hidden, even if SecondaryText is set. For
            // example, PrimaryText "OK" with no SecondaryText shows only the primary button.
            if(string.IsNullOrEmpty(msg.PrimaryText))
            {
                primaryButton.IsVisible = false;
                secondaryButton.IsVisible = false;
            }
            else
            {
                primaryButton.IsVisible = true;
                primaryButtonText.Text = msg.PrimaryText;

                if (string.IsNullOrEmpty(msg.SecondaryText))
                {
                    secondaryButton.IsVisible = false;
                }
                else
                {
                    secondaryButton.IsVisible = true;
                    secondaryButtonText.Text = msg.SecondaryText;
                }
            }

            // Stored only after the previous callback has run, so the old callback cannot fire for
            // the new message.
            userAction = msg.UserAction;

            userNotification.IsVisible = true;
            // Fades to 0.7 opacity over 250 ms without awaiting; ResetMessage sets opacity back to
            // 0 so the next message fades in from invisible.
            userNotificationBox.FadeTo(0.7d, 250);
        }

        private void ResetMessage(bool? response = null)
        {
            userNotification.IsVisible = false;
            userNotificationBox.Opacity = 0.0d;

            // The callback is copied and the field cleared before the call. This makes it run at
            // most once, and a callback that shows a new message keeps that message's own
            // userAction.
            var ua = userAction;
            userAction = null;
            ua?.Invoke(response);
        }

        #endregion

        /// <summary>
        /// Only Portrait is passed as true; every other orientation value passes false. Nothing
        /// happens unless BindingContext implements IOrientationObserver.
        /// </summary>
        private void UpdateOrientationObserver(DeviceOrientations orientation)
        {
            if(BindingContext is IOrientationObserver observer)
                observer.OrientationChangedHandler(orientation == DeviceOrientations.Portrait);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reports the current orientation once, because the subscription below only delivers
            // orientation changes sent after this point.
            UpdateOrientationObserver(DependencyService.Get<IDeviceOrientation>().GetOrientation());

            MessagingCenter.Subscribe<DeviceOrientationChangeMessage>(this, DeviceOrientationChangeMessage.MessageId, (message) =>
            {
                UpdateOrientationObserver(message.Orientation);
            });

            // Subscribe to message whenever our ViewModel
            // reports that a channel database update occurred.
            MessagingCenter.Subscribe<MainViewModel, DbUpdateMessage>(this, Message.DbUpdated, (vm, msg) =>
            {
                // Adds one line for each count that has a value. For example, Added 3 and Total
                // 120 produce "Added: 3" and "Total Channels: 120" on separate lines. The message
                // has "OK" as its only button and no callback.
                var builder = new StringBuilder();
                if (msg.Added.HasValue) builder.AppendLine(string.Format("Added: {0}", msg.Added.Value));
                if (msg.Updated.HasValue) builder.AppendLine(string.Format("Updated: {0}", msg.Updated.Value));
                if (msg.Deleted.HasValue) builder.AppendLine(string.Format("Removed: {0}", msg.Deleted.Value));
                if (msg.Total.HasValue) builder.AppendLine(string.Format("Total Channels: {0}", msg.Total.Value));
                ShowMessage(new UserNotificationMessage("Channels were updated.", builder.ToString(), "OK", null, null));
            });
            MessagingCenter.Subscribe<MainViewModel, UserNotificationMessage>(this, Message.UserNotification, (vm, msg) =>
            {
                ShowMessage(msg);
            });
            MessagingCenter.Subscribe<MainViewModel, NavigateToPageMessage>(this, Message.NavigateToPage, (vm, msg) =>
            {
                // PageType must derive from Page and have a public parameterless constructor, or
                // this throws. PushAsync is not awaited.
                var page = (Page)Activator.CreateInstance(msg.PageType);
                Navigation.PushAsync(page, msg.Animated);
            });

            if (BindingContext is INotifyPropertyChanged np)
                np.PropertyChanged += ViewModel_PropertyChanged;

            // Started without awaiting; OnDisappearing makes the matching UninitializeAsync call.
            if (BindingContext is IInitable initable)
                initable.InitializeAsync();

            // On Android the player is visible only while the page is shown; OnDisappearing hides
            // it again.
            if (Device.RuntimePlatform == Device.Android)
                VideoPlayer.IsVisible = true;
        }

        /// <summary>
        /// Reacts only when VideoSource becomes null, by pausing the player; every other property
        /// change is ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = (MainViewModel)sender;
            if (e.PropertyName == nameof(vm.VideoSource))
            {
                if (vm.VideoSource == null)
                    VideoPlayer.Pause();
            }
        }

        protected override void OnDisappearing()
        {
            VideoPlayer.Pause();

            if (Device.RuntimePlatform == Device.Android)
                VideoPlayer.IsVisible = false;

            // Each Unsubscribe must repeat the type arguments and message id used in OnAppearing,
            // or that subscription stays active on the next appearance.
            MessagingCenter.Unsubscribe<DeviceOrientationChangeMessage>(this, DeviceOrientationChangeMessage.MessageId);
            MessagingCenter.Unsubscribe<MainViewModel, DbUpdateMessage>(this, Message.DbUpdated);
            MessagingCenter.Unsubscribe<MainViewModel, UserNotificationMessage>(this, Message.UserNotification);
            MessagingCenter.Unsubscribe<MainViewModel, NavigateToPageMessage>(this, Message.NavigateToPage);

            if (BindingContext is INotifyPropertyChanged np)
                np.PropertyChanged -= ViewModel_PropertyChanged;

            if (BindingContext is IInitable initable)
                initable.UninitializeAsync();

            base.OnDisappearing();
        }

        private void VideoPlayer_PlayerStateChanged(object sender, VideoPlayerStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// An open notification is dismissed first, with a null response. Otherwise the result of
        /// Backward is inverted: false marks the press as handled, and true lets it fall through to
        /// the base behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var handled = false;

            if(userNotification.IsVisible)
            {
                ResetMessage();
                handled = true;
            }
            else if (BindingContext is INavigationHandler navHandlerVm)
            {
                handled = !navHandlerVm.Backward();
            }

            // Because of short-circuit evaluation, the base handler runs only when nothing above
            // handled the press.
            return handled || base.OnBackButtonPressed();
        }

        void MoreTapped(object sender, EventArgs e)
        {
            navigationDrawer.IsOpen = !navigationDrawer.IsOpen;
        }

        void SearchTapped(object sender, EventArgs e)
        {
            // Switches to Home mode before focusing the search entry.
            if (BindingContext is MainViewModel vm)
                vm.NavMode = NavMode.Home;

            searchEntry.Focus();
        }

        void ClearSearchTapped(object sender, EventArgs e)
        {
            if (BindingContext is MainViewModel vm)
            {
                // With empty text, focus moves away to myGrid; otherwise the text is cleared and
                // focus stays in the entry. Nothing happens if BindingContext is not a
                // MainViewModel.
                if (string.IsNullOrEmpty(vm.SearchText))
                    myGrid.Focus();
                else
                {
                    vm.SearchText = null;
                    searchEntry.Focus();
                }
            }
        }

        private async void FavoriteTapped(object sender, EventArgs e)
        {
            // Walks up the parents to the first element whose type is exactly SfListView;
            // subclasses do not match. If none is found, nothing happens.
            var current = (VisualElement)sender;

            // Look up for SfListView instance
            while (current != null)
            {
                if (current.GetType() == typeof(SfListView))
                    break;
                current = current.Parent as VisualElement;
            }

            if (current != null)
            {
                // The swipe view stays open for one second and is then closed.
                await Task.Delay(1000);
                (current as SfListView).ResetSwipe();
            }
        }

        private void RetryVideoTap(object sender, EventArgs e)
        {
            // Runs only when the player is not playing. It replaces the player with a new one that
            // copies DisplayControls and FillMode and rebinds the same four view-model properties.
            if (VideoPlayer.State != PlayerState.Playing)
            {
                var oldPlayer = VideoPlayer;
                oldPlayer.Pause();
                // The old player is paused and detached from the handler, so it no longer raises
                // events into the page.
                oldPlayer.PlayerStateChanged -= VideoPlayer_PlayerStateChanged;
                var newPlayer = new VideoPlayer
                {
                    DisplayControls = oldPlayer.DisplayControls,
                    FillMode = oldPlayer.FillMode
                };
                newPlayer.PlayerStateChanged += VideoPlayer_PlayerStateChanged;
                newPlayer.SetBinding(VideoPlayer.AutoPlayProperty, nameof(MainViewModel.AutoPlay));
                newPlayer.SetBinding(VideoPlayer.SourceProperty, nameof(MainViewModel.VideoSource));
                // State is OneWayToSource, so the player reports its state to the view model;
                // Volume is TwoWay, so either side can change it.
                newPlayer.SetBinding(VideoPlayer.StateProperty, nameof(MainViewModel.PlayerState), BindingMode.OneWayToSource);
                newPlayer.SetBinding(VideoPlayer.VolumeProperty, nameof(MainViewModel.Volume), BindingMode.TwoWay);
                // The VideoPlayer field is reassigned after the swap, so later Pause calls in
                // OnDisappearing and ViewModel_PropertyChanged reach the new player.
                VideoContainer.Content = newPlayer;
                VideoPlayer = newPlayer;
            }
        }

        private void UserNotificationBoxTapped(object sender, EventArgs e)
        {
            ResetMessage();
        }

        /// <summary>
        /// The primary button answers true and the secondary button answers false; an overlay tap
        /// answers null.
        /// </summary>
        private void PrimaryButtonTapped(object sender, EventArgs e)
        {
            ResetMessage(true);
        }

        private void SecondaryButtonTapped(object sender, EventArgs e)
        {
            ResetMessage(false);
        }

        private void allChannelsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.SelectedChannel = (ChannelViewModel)e.ItemData;
        }

        private void languagesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.SelectedLanguage = (LanguageViewModel)e.ItemData;
        }

        private void recentList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // History rows wrap a channel, so the wrapped Reference is selected rather than the
            // row itself.
            ViewModel.SelectedChannel = ((RecentChannelViewModel)e.ItemData).Reference;
        }

        private void favoritesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.SelectedChannel = (ChannelViewModel)e.ItemData;
        }

        private void filteredList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.SelectedChannel = (ChannelViewModel)e.ItemData;
        }
    }
}
