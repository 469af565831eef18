/*
 * Holds app-wide settings: service addresses, a per-platform app id and store link, and a
 * last-sync timestamp. The timestamp is cached in a static field and kept in the Xamarin.Forms
 * application properties dictionary. Setting it only changes that dictionary in memory until
 * ForceSaveAsync writes the dictionary out.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelriTro.X.Common
{
    public static class AppSettings
    {
        public static string ApiAddress { get; set; } = "https://tvapi.example";
        public static string ChannelsAddress { get; set; } = "https://channels.example";
        private const string AndroidAppId = "com.IxreTix.WelriTro";
        private const string IosAppId = "com.ixretix.WelriTro";
        public const string AndroidUrl = "http://links.example/get-android";
        public const string IosUrl = "http://links.example/get-ios";
        /// <summary>
        /// The value is chosen from Device.RuntimePlatform. Any platform other than Android or iOS
        /// throws NotImplementedException, so callers on other platforms must not read it.
        /// </summary>
        public static string AppId
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        return AppSettings.AndroidAppId;
                    case Device.iOS:
                        return AppSettings.IosAppId;
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        /// <summary>
        /// Uses the same platform switch as AppId and throws the same exception on other platforms.
        /// </summary>
        public static string AppStoreUrl
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        return AppSettings.AndroidUrl;
                    case Device.iOS:
                        return AppSettings.IosUrl;
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        private static DateTime? lastSuccessfulSyncUtc = null;
        public static DateTime? LastSuccessfulSyncUtc
        {
            get
            {
                // A cached value wins. While the cache is null, every read looks the key up again,
                // and a missing key leaves raw null, which casts to a null result.
                if (lastSuccessfulSyncUtc.HasValue) return lastSuccessfulSyncUtc;

                object raw;
                Application.Current.Properties.TryGetValue("LastSuccessfulSyncUtc", out raw);
                lastSuccessfulSyncUtc = (DateTime?)raw;
                return lastSuccessfulSyncUtc;
            }
            set
            {
                lastSuccessfulSyncUtc = value;
                // Writing to both the cache and the dictionary keeps later reads and a later save
                // in agreement. Assigning null also stores null under the key.
                Application.Current.Properties["LastSuccessfulSyncUtc"] = value;
            }
        }
        public static async Task ForceSaveAsync()
        {
            await Application.Current.SavePropertiesAsync();
        }
    }
}
