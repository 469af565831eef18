// Stands for Xamarin.Forms' Android platform services (what Forms.Init sets up on the phone): one main thread
// run inline, Android as the platform, animations that finish at once, real timers, and printed URI opens.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    class PlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Dark;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => new InstantTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken token) => new HttpClient().GetStreamAsync(uri, token);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Large => 22, NamedSize.Title => 24, _ => 17 };

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // Each tick runs after the previous one has returned; the set keeps the timer alive until it stops.
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback()) { timer.Change(interval, Timeout.InfiniteTimeSpan); return; }
                lock (timers) timers.Remove(timer);
                timer.Dispose();
            });
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    // Not system-enabled (like a phone with animations turned off): Forms then completes each animation at once.
    class InstantTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    // The app's private storage (UriImageSource keeps its cache there), a folder under the temp folder.
    class AppStore : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "phone-store");
        static string At(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(At(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(At(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(At(path), mode, access, share));
    }
}
