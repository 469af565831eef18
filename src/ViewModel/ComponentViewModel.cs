/*
 * Turns a component's name, author, license enum and license link into display-ready values: a
 * fixed license label and an absolute Uri.
 */
using System;
using WelriTro.X.Common.Models;

namespace WelriTro.X.Common.ViewModel
{
    public class ComponentViewModel
    {
        public string Author { get; private set; }
        public string Name { get; private set; }
        private const string LicenseApache2_0 = "Apache License v2.0";
        private const string LicenseCommercial = "Commercial License";
        private const string LicenseDotNet = "Microsoft .NET Library License";
        private const string LicenseMit = "MIT License";
        private const string LicenseMsPl = "Microsoft Public License";
        private const string LicenseProprietary = "Proprietary License";
        private const string LicenseUnknown = "Unknown License";
        public string LicenseType { get; private set; }
        public Uri LicenseUri { get; private set; }

        public ComponentViewModel(string name, string author, Models.License license, string licenseUrl)
        {
            this.Name = name;
            this.Author = author;
            // Each known enum value maps to its own label. Any value not listed, such as a cast
            // integer, falls to "Unknown License".
            switch (license)
            {
                case Models.License.Apache2_0:
                    this.LicenseType = LicenseApache2_0;
                    break;
                case Models.License.Commercial:
                    this.LicenseType = LicenseCommercial;
                    break;
                case Models.License.DotNetLibrary:
                    this.LicenseType = LicenseDotNet;
                    break;
                case Models.License.MIT:
                    this.LicenseType = LicenseMit;
                    break;
                case Models.License.MicrosoftPublic:
                    this.LicenseType = LicenseMsPl;
                    break;
                case Models.License.Proprietary:
                    this.LicenseType = LicenseProprietary;
                    break;
                default:
                    this.LicenseType = LicenseUnknown;
                    break;
            }

            // Only absolute URLs are accepted. A relative or malformed string throws
            // UriFormatException, and null throws ArgumentNullException, so construction fails
            // outright instead of leaving LicenseUri unset.
            this.LicenseUri = new Uri(licenseUrl, UriKind.Absolute);
        }
    }
}
