/*
 * Code-behind of the about page: loads its XAML and opens a component's licence address when that
 * component is tapped.
 */
using System;
using WelriTro.X.Common.ViewModel;
using Xamarin.Forms;

namespace WelriTro.X.Common.Pages
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the licence of the tapped component.
        /// </summary>
        private void ComponentTapped(object sender, EventArgs e)
        {
            // The tapped view's BindingContext must be a ComponentViewModel, or the cast throws.
            Device.OpenUri(((ComponentViewModel)((BindableObject)sender).BindingContext).LicenseUri);
        }
    }
}
