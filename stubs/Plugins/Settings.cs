// Stand-in for the Xam.Plugins.Settings package (not served here): the device's settings store, kept as JSON
// in the phone's data folder, read when the phone starts and written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; private set; }

        /// <summary>The phone starting: its settings are read afresh from its data folder (stubs/Host calls this).</summary>
        public static void Load(string folder)
        {
            Current = new FileSettings(Path.Combine(folder, "settings.json"));
        }

        private class FileSettings : ISettings
        {
            private readonly string file;
            private readonly Dictionary<string, bool> values;

            public FileSettings(string file)
            {
                this.file = file;
                values = File.Exists(file)
                    ? JsonConvert.DeserializeObject<Dictionary<string, bool>>(File.ReadAllText(file))
                    : new Dictionary<string, bool>();
            }

            public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
            {
                return values.TryGetValue(fileName + "/" + key, out var value) ? value : defaultValue;
            }

            public bool AddOrUpdateValue(string key, bool value, string fileName = null)
            {
                values[fileName + "/" + key] = value;
                File.WriteAllText(file, JsonConvert.SerializeObject(values));
                return true;
            }
        }
    }
}

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
    }
}
