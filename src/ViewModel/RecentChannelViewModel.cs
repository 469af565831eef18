/*
 * Wraps an existing channel view model as a recent-channel entry with an access time and its
 * access-time group, while the hidden channel properties read from or write to the wrapped
 * reference. Change notifications from the reference are re-raised under the same name when this
 * type has a property of that name, so bindings on the wrapper stay current; Cleanup detaches from
 * the reference.
 */
using GalaSoft.MvvmLight;
using WelriTro.Common.Models;
using WelriTro.X.Common.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace WelriTro.X.Common.ViewModel
{
    public class RecentChannelViewModel : ChannelViewModel
	{
		// Backing fields
		DateTime accessed;
		private AccessTimeGroup.Key accessTimeKey;

		/// <summary>
		/// Names of the properties visible at runtime on this type, inherited ones included,
		/// gathered once for all instances and used to filter forwarded notifications.
		/// </summary>
		private static readonly HashSet<string> properties =
			new HashSet<string>(typeof(RecentChannelViewModel).GetRuntimeProperties().Select(pi => pi.Name));

		public RecentChannelViewModel(ChannelViewModel reference, DateTime accessed)
		{
			Reference = reference;
			// Until Cleanup removes the handler, the reference keeps this wrapper alive.
			Reference.PropertyChanged += ReferencePropertyChanged;
			Accessed = accessed;
		}

		private void ReferencePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A name with no match here breaks into an attached debugger, flagging a reference
			// property this wrapper does not expose.
			if (properties.Contains(e.PropertyName)) RaisePropertyChanged(e.PropertyName);
			else if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
		}

		public override void Cleanup()
		{
			Reference.PropertyChanged -= ReferencePropertyChanged;
			base.Cleanup();
		}

		public ChannelViewModel Reference { get; private set; }

		public DateTime Accessed
		{
			get { return accessed; }
			private set
			{
				if (value == accessed) return;

				// The group key is set before the field, so its change notification fires ahead of
				// the one for Accessed.
				AccessTimeKey = AccessTimeGroup.Which(value);
				accessed = value;
				RaisePropertyChanged();
			}
		}

		public AccessTimeGroup.Key AccessTimeKey
		{
			get { return accessTimeKey; }
			private set { Set(ref accessTimeKey, value); }
		}

		public override string ToString()
		{
			return Reference.ToString();
		}

		/*
		 * Properties below here that are hidden are in the associated reference
		 */
		#region new Properties
		public new Guid Key { get { return Reference.Key; } }
		public new string Name { get { return Reference.Name; } }
		public new Color BackgroundColor { get { return Reference.BackgroundColor; } }
		public new ImageSource ImageSource { get { return Reference.ImageSource; } }
		public new string VideoUrl { get { return Reference.VideoUrl; } }
		public new string Language { get { return Reference.Language; } }
		public new string Country { get { return Reference.Country; } }

		public new bool IsFavorite { get { return Reference.IsFavorite; } set { Reference.IsFavorite = value; } }
		public new DateTime? LastAccessed { get { return Reference.LastAccessed; } set { Reference.LastAccessed = value; } }
		#endregion new Properties
    }
}
