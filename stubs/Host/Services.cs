// Stands for the Android project's DependencyService parts: app storage, the title bar, the orientation
// sensor, the store of Application.Properties and the platform's system resources.
using DeviceOrientation.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using WelriTro.X.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    class FileHelper : IFileHelper
    {
        readonly string folder;
        public FileHelper(string folder) { this.folder = folder; Directory.CreateDirectory(folder); }
        public string GetLocalFilePath(string filename) => Path.Combine(folder, filename);
    }

    class TitleBarService : ITitleBarService
    {
        public void Toggle(bool onOrOff) => Console.WriteLine("title bar: " + (onOrOff ? "shown" : "hidden"));
    }

    class Orientation : IDeviceOrientation
    {
        public DeviceOrientations Current { get; set; } = DeviceOrientations.Portrait;
        public DeviceOrientations GetOrientation() => Current;
    }

    // Application.Properties, kept as JSON in the data folder.
    class PropertiesStore : IDeserializer
    {
        readonly string file;
        public PropertiesStore(string folder) { file = Path.Combine(folder, "properties.json"); }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                : new Dictionary<string, object>());

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// This always gives an empty dictionary. The Android platform's provider fills it with the
        /// Device.Styles entries, so those styles are absent here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
