// Helpers/Settings.cs
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace WelriTro.X.Common.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Read again on every access, so values always come from the current platform settings
        /// store.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Stored under the property name, so renaming the property loses the saved value; defaults
        /// to false.
        /// </summary>
        public static bool LaunchMuted
        {
            get { return AppSettings.GetValueOrDefault(nameof(LaunchMuted), false); }
            set { AppSettings.AddOrUpdateValue(nameof(LaunchMuted), value); }
        }

        /// <summary>
        /// Same key rule as above; false until the user sets it.
        /// </summary>
        public static bool WifiOnly
        {
            get { return AppSettings.GetValueOrDefault(nameof(WifiOnly), false); }
            set { AppSettings.AddOrUpdateValue(nameof(WifiOnly), value); }
        }
        #endregion
    }
}
