/*
 * An empty View subclass with no members beyond a default constructor.
 */
using Xamarin.Forms;

namespace WelriTro.X.Common.Views
{
    public class AdView : View
    {
        public AdView()
        {
        }
    }
}
