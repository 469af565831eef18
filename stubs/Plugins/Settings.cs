// Stand-in for the Xam.Plugins.Settings package (not served here): the device's settings store, kept in
// memory for the life of the process.
using System.Collections.Generic;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new MemorySettings();

        private class MemorySettings : ISettings
        {
            private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

            public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
            {
                return values.TryGetValue(fileName + "/" + key, out var value) ? value : defaultValue;
            }

            public bool AddOrUpdateValue(string key, bool value, string fileName = null)
            {
                values[fileName + "/" + key] = value;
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
