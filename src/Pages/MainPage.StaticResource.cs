/*
 * Resolves a static resource by key, checking this page's resource dictionary before the
 * application-wide one, so a page entry with the same key takes precedence.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using Plugin.Share.Abstractions;
using Xamarin.Forms;
using WelriTro.X.Common.Helpers;

namespace WelriTro.X.Common.Pages {
	public partial class MainPage : ContentPage {
		private object LookupStaticResource(string key) {
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value)) {
				return value;
			}
			// Reached only when the page has no dictionary or lacks the key.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
				return value;
			}
			// Throwing, rather than returning null, keeps a stored null value distinct from a
			// missing key.
			throw new KeyNotFoundException("StaticResource not found for key " + key);
		}
	}
}
