/*
 * Supplies the About screen's list of third-party components as ready-made ComponentViewModel
 * objects, each with a name, author, license kind and license link, in the order written here.
 */
using System.Collections.Generic;
using WelriTro.X.Common.Models;

namespace WelriTro.X.Common.ViewModel
{
    public class AboutViewModel
    {
        /// <summary>
        /// The initializer builds the list once per instance. The setter is private, but callers
        /// can still change the list itself. For each of the twenty-one entries, ComponentViewModel
        /// turns the license enum into display text and parses the link as an absolute Uri. A
        /// malformed link here therefore throws while AboutViewModel is being constructed, not
        /// later when the link is opened. Two entries share the same .NET library license link and
        /// license kind.
        /// </summary>
        public List<ComponentViewModel> Components { get; private set; } = new List<ComponentViewModel>()
            {
                new ComponentViewModel("AndroidSupportComponents", "Xamarin Inc.", Models.License.MIT, "https://github.com/xamarin/AndroidSupportComponents/blob/master/LICENSE.md"),
                new ComponentViewModel("Common Service Locator", "Microsoft", Models.License.MicrosoftPublic, "http://commonservicelocator.codeplex.com/license"),
                new ComponentViewModel("Connectivity Plugin for Xamarin and Windows", "James Montemagno", Models.License.MIT, "https://github.com/jamesmontemagno/ConnectivityPlugin/blob/master/LICENSE"),
                new ComponentViewModel("Forms Community Toolkit", "FormsCommunityToolkit", Models.License.MIT, "https://github.com/FormsCommunityToolkit/FormsCommunityToolkit/blob/dev/LICENSE"),
                new ComponentViewModel("Google Mobile Ads", "Xamarin Inc.", Models.License.Proprietary, "https://components.xamarin.com/license/googleiosmobileads"),
                new ComponentViewModel("Messaging Plugin for Xamarin and Windows", "Carel Lotz", Models.License.MIT, "https://github.com/cjlotz/Xamarin.Plugins/blob/master/LICENSE.md"),
                new ComponentViewModel("Microsoft Azure Mobile Client", "Microsoft", Models.License.Proprietary, "http://go.microsoft.com/fwlink/?LinkId=286110"),
                new ComponentViewModel("Microsoft.* (.NET)", "Microsoft", Models.License.DotNetLibrary, "https://www.microsoft.com/net/dotnet_library_license.htm"),
                new ComponentViewModel("MVVM Light", "Laurent Bugnion", Models.License.MIT, "http://mvvmlight.codeplex.com/license"),
                new ComponentViewModel("Newtonsoft.Json", "James Newton-King", Models.License.MIT, "https://raw.githubusercontent.com/JamesNK/Newtonsoft.Json/master/LICENSE.md"),
                new ComponentViewModel("Share Plugin for Xamarin and Windows", "Jakob Gürtl, James Montemagno", Models.License.MIT, "https://github.com/jguertl/SharePlugin/blob/master/LICENSE.md"),
                new ComponentViewModel("Store Review Plugin for Xamarin and Windows", "James Montemagno", Models.License.MIT, "https://github.com/jamesmontemagno/PluginStoreReview/blob/master/LICENSE"),
                new ComponentViewModel("SQLite-net Official Portable Library", "Frank A. Krueger", Models.License.MIT, "https://raw.githubusercontent.com/praeclarum/sqlite-net/master/LICENSE.md"),
                new ComponentViewModel("SQLitePCLRaw", "Eric Sink, et al", Models.License.Apache2_0, "https://raw.githubusercontent.com/ericsink/SQLitePCL.raw/master/LICENSE.TXT"),
                new ComponentViewModel("Syncfusion Essential Studio", "Syncfusion", Models.License.Proprietary, "https://www.syncfusion.com/products/communitylicense"),
                new ComponentViewModel("System.* (.NET)", "Microsoft", Models.License.DotNetLibrary, "https://www.microsoft.com/net/dotnet_library_license.htm"),
                new ComponentViewModel("Xamarin Component for Google Play Services Client Library", "Xamarin Inc.", Models.License.MIT, "https://github.com/xamarin/GooglePlayServicesComponents/blob/master/LICENSE.md"),
                new ComponentViewModel("Xamarin Plugins", "James Montemagno", Models.License.MIT, "https://github.com/jamesmontemagno/Xamarin.Plugins/blob/master/LICENSE.md"),
                new ComponentViewModel("Xamarin.Forms", "Xamarin Inc.", Models.License.MIT, "https://raw.githubusercontent.com/xamarin/Xamarin.Forms/master/LICENSE"),
                new ComponentViewModel("Xamarin.Plugins", "Ali Özgür / PragmaTouch", Models.License.MIT, "https://github.com/aliozgur/Xamarin.Plugins/blob/master/LICENSE.md"),
                new ComponentViewModel("XamarinComponents", "Xamarin Inc.", Models.License.MIT, "https://github.com/xamarin/XamarinComponents/blob/master/Util/Xamarin.Build.Download/LICENSE"),
            };
    }
}
