/*
 * Wraps a TvChannel model for display. Most members pass model values straight through, while the
 * background color, icon image source and language are derived from model text. Favorite and
 * last-accessed state live only in this view model and raise change notifications through
 * MvvmLight's Set.
 */
using System;
using GalaSoft.MvvmLight;
using Octane.Xam.VideoPlayer.Media;
using WelriTro.Common.Models;
using WelriTro.X.Common.Interfaces;
using Plugin.StoreReview;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace WelriTro.X.Common.ViewModel
{
    public class ChannelViewModel : ViewModelBase, INamed
    {
        const string blobUrlDomain = "http://tvimages.example/400x150/";
        readonly TvChannel model;
        bool isLoadingImage;
        private ImageSource _imageSource;
        private bool isFavorite;
        private DateTime? lastAccessed;
        protected ChannelViewModel() { }
        public ChannelViewModel(TvChannel model)
        {
            this.model = model;
            // Capitalizes only the first letter, using the invariant culture; for example
            // "english" becomes "English". Null or empty input gives null.
            this.Language = string.IsNullOrEmpty(model.Language) ? null : $"{char.ToUpperInvariant(model.Language[0])}{model.Language.Substring(1)}";
        }

        public Guid Key { get { return this.model.Key; } }

        public string Name { get { return this.model.Name; } }

        public Color BackgroundColor
        {
            get
            {
                var hexColor = this.model.BackgroundColor?.Trim();
                // The color is recomputed on every read. "white" and "black" in any letter case
                // map to named colors, and a value starting with '#' goes through Color.FromHex
                // with any exception swallowed. Anything else, including null or blank text, ends
                // as Transparent.
                if (!string.IsNullOrEmpty(hexColor))
                {
                    if (hexColor.Equals("white", StringComparison.OrdinalIgnoreCase)) return Color.White;
                    if (hexColor.Equals("black", StringComparison.OrdinalIgnoreCase)) return Color.Black;
                    if (hexColor.StartsWith("#"))
                        try
                        {
                            return Color.FromHex(hexColor);
                        }
                        catch { /* eventually return Transparent */}
                }
                return Color.Transparent;
            }
        }
        public ImageSource ImageSource
        {
            get
            {
                if (this.model.IconUrl == null) return null;

                // The source is built once and reused, so it keeps the icon URL seen on the first
                // read.
                if (this._imageSource == null)
                {
                    // The whole icon URL is encoded into a single path segment under the image
                    // base address. UrlEncode turns spaces into '+', which is then swapped for
                    // %20; for example "my icon.png" becomes "my%20icon.png".
                    string fileName = System.Net.WebUtility.UrlEncode(this.model.IconUrl).Replace("+", "%20");
                    this._imageSource = new UriImageSource
                    {
                        CachingEnabled = true,
                        CacheValidity = TimeSpan.MaxValue,
                        Uri = new Uri($"{blobUrlDomain}{fileName}")
                    };
                }
                return this._imageSource;
            }
        }
        public string VideoUrl { get { return this.model.MediaUrl; } }

        public override string ToString()
        {
            // Falls back to the first ten characters of the key's standard string form: eight hex
            // digits, a hyphen and one more digit.
            return Name ?? this.model.Key.ToString().Substring(0, 10);
        }

        public string Language { get; private set; }

        public string Country { get { return this.model.CountryOfOrigin; } }
        /// <summary>
        /// Set raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsFavorite { get { return isFavorite; } set { Set(() => IsFavorite, ref isFavorite, value); } }
        public DateTime? LastAccessed { get { return lastAccessed; } set { Set(() => LastAccessed, ref lastAccessed, value); } }
    }
}
