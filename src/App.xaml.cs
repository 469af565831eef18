using WelriTro.X.Common.Pages;
using Xamarin.Forms;

namespace WelriTro.X.Common
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // NavigateToPage messages push onto this navigation page.
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
