/*
 * Holds the name, icon and navigation mode for a navigable view, fixed at construction; the
 * constructor writes the backing fields directly, so creating one raises no change notifications.
 */
using GalaSoft.MvvmLight;
using WelriTro.X.Common.Models;

namespace WelriTro.X.Common.ViewModel
{
    public class ViewViewModel : ViewModelBase
	{
		// Backing fields
		string name;
		string icon;
		NavMode navMode;

		public ViewViewModel(string name, string icon, NavMode navMode)
		{
			this.name = name;
			this.icon = icon;
			this.navMode = navMode;
		}

		public string Name
		{
			get { return name; }
			private set { Set(ref name, value); }
		}

		public string Icon
		{
			get { return icon; }
			private set { Set(ref icon, value); }
		}

		public NavMode NavMode
		{
			get { return navMode; }
			private set { Set(ref navMode, value); }
		}
    }
}
