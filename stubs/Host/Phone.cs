// Stands for the phone itself: its MainActivity starting the app (Forms.Init, LoadApplication), its screen
// (read out as numbered lines of text) and its user's touches, back button and rotation.
using DeviceOrientation.Forms.Plugin.Abstractions;
using GalaSoft.MvvmLight.Ioc;
using WelriTro.X.Common;
using WelriTro.X.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Phone
    {
        static bool platformSet;
        readonly Orientation orientation = new Orientation();
        List<Element> items = new List<Element>();
        Task settling = Task.CompletedTask;
        bool stopped;

        public App App { get; private set; }
        public Page Shown { get; private set; }
        public bool Closed { get; private set; }

        /// <summary>Starts the app like a new process and waits for the shown page's view model to be ready.</summary>
        public static async Task<Phone> Start(string channelsAddress, string dataFolder)
        {
            SetUpPlatform();
            var phone = new Phone();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IFileHelper>(new FileHelper(dataFolder));
            DependencyService.RegisterSingleton<ITitleBarService>(new TitleBarService());
            DependencyService.RegisterSingleton<IDeviceOrientation>(phone.orientation);
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesStore(dataFolder));
            Plugin.Settings.CrossSettings.Load(dataFolder);
            AppSettings.ChannelsAddress = AppSettings.ApiAddress = channelsAddress;
            SimpleIoc.Default.Reset();

            phone.App = new App();
            var navigation = (NavigationPage)phone.App.MainPage;
            navigation.Pushed += phone.OnNavigated;
            navigation.Popped += phone.OnNavigated;
            navigation.PoppedToRoot += phone.OnNavigated;
            phone.App.SendStart();
            phone.Shown = navigation.CurrentPage;
            phone.Shown.SendAppearing();
            await Ready(phone.Shown);
            return phone;
        }

        /// <summary>What Forms.Init does on the phone, once per process.</summary>
        public static void SetUpPlatform()
        {
            if (platformSet) return;
            // Only the platform services and the phone idiom are set. Forms.Init on Android also
            // sets Device.Info and registers the Android renderers, so no native views are built
            // here.
            Device.PlatformServices = new PlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            platformSet = true;
        }

        // Without a renderer Forms only changes the stack: the phone makes the old page disappear and the new one appear.
        void OnNavigated(object sender, NavigationEventArgs e)
        {
            var old = Shown;
            Shown = ((NavigationPage)sender).CurrentPage;
            if (old == Shown) return;
            old.SendDisappearing();
            Shown.SendAppearing();
            settling = Ready(Shown);
        }

        // A page's view model that initializes itself on appearing returns the running initialization.
        static Task Ready(Page page) => page.BindingContext is IInitable initable ? initable.InitializeAsync() : Task.CompletedTask;

        /// <summary>The shown page's visible Labels, Entries, Buttons, Images and Switches, in tree order.</summary>
        public List<string> Screen()
        {
            items = new List<Element>();
            var lines = new List<string>();
            Walk(Shown, lines);
            return lines;
        }

        void Walk(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var text = Describe(element);
            if (text != null)
            {
                items.Add(element);
                lines.Add($"{items.Count}. {text}");
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, lines);
        }

        static string Describe(Element element) => element switch
        {
            Label label => OneLine(label.Text ?? label.FormattedText?.ToString()),
            Entry entry => "[entry] " + (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text),
            Button button => button.Text ?? "",
            Image { Source: FileImageSource file } => $"[{file.File}]",
            Image { Source: UriImageSource uri } => $"[{uri.Uri}]",
            Image { Source: not null } => "[image]",
            Octane.Xam.VideoPlayer.VideoPlayer player => $"[video] {player.State} volume {player.Volume} {player.Source}",
            Switch toggle => toggle.IsToggled ? "[on]" : "[off]",
            _ => null,
        };

        static string OneLine(string text) =>
            string.Join(" / ", (text ?? "").Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries));

        /// <summary>One touch on the last screen: tap N, swipe N, type TEXT, back or rotate.</summary>
        public async Task Touch(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var argument = parts.Length > 1 ? parts[1] : "";
            settling = Task.CompletedTask;
            switch (parts[0])
            {
                case "tap":
                    var item = Item(argument);
                    if (item is Switch toggle) toggle.IsToggled = !toggle.IsToggled;
                    else if (item is Button button) button.SendClicked();
                    else { var (view, tap) = Nearest<TapGestureRecognizer>(item); tap.SendTapped(view); }
                    break;
                case "swipe":
                    var (row, swipe) = Nearest<SwipeGestureRecognizer>(Item(argument));
                    swipe.SendSwiped(row, swipe.Direction == 0 ? SwipeDirection.Left : swipe.Direction);
                    break;
                case "type":
                    var shownEntry = items.OfType<Entry>().FirstOrDefault() ?? throw new ArgumentException("no entry shown");
                    shownEntry.Text = argument;
                    break;
                case "back":
                    // Not handled at the app's root: Android finishes the activity.
                    Closed = !App.MainPage.SendBackButtonPressed();
                    break;
                case "rotate":
                    orientation.Current = orientation.Current == DeviceOrientations.Portrait ? DeviceOrientations.Landscape : DeviceOrientations.Portrait;
                    MessagingCenter.Send(new DeviceOrientationChangeMessage { Orientation = orientation.Current }, DeviceOrientationChangeMessage.MessageId);
                    break;
                default:
                    throw new ArgumentException($"unknown touch '{line}' (tap N, swipe N, type TEXT, back, rotate)");
            }
            await settling;
        }

        Element Item(string number) =>
            int.TryParse(number, out var n) && n >= 1 && n <= items.Count ? items[n - 1]
                : throw new ArgumentException($"no item {number} on the screen (1..{items.Count})");

        static (View, T) Nearest<T>(Element element) where T : class, IGestureRecognizer
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is View view && view.GestureRecognizers.OfType<T>().FirstOrDefault() is T recognizer)
                    return (view, recognizer);
            throw new ArgumentException($"nothing takes a {typeof(T).Name.Replace("GestureRecognizer", "").ToLower()} there");
        }

        /// <summary>The app goes to the background: the shown page disappears and the app sleeps.</summary>
        public void Stop()
        {
            if (stopped) return;
            stopped = true;
            Shown.SendDisappearing();
            App.SendSleep();
        }
    }
}
