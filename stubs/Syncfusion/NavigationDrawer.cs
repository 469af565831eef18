// Stand-in for Syncfusion's SfNavigationDrawer (package not served here): a grid that always shows its
// ContentView and lays the DrawerContentView over it only while IsOpen.
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms
{
    public class SfNavigationDrawer : Grid
    {
        public static readonly BindableProperty ContentViewProperty = BindableProperty.Create(
            nameof(ContentView), typeof(View), typeof(SfNavigationDrawer), null,
            propertyChanged: (b, o, n) => ((SfNavigationDrawer)b).Swap((View)o, (View)n, false));
        public static readonly BindableProperty DrawerContentViewProperty = BindableProperty.Create(
            nameof(DrawerContentView), typeof(View), typeof(SfNavigationDrawer), null,
            propertyChanged: (b, o, n) => ((SfNavigationDrawer)b).Swap((View)o, (View)n, true));
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(
            nameof(IsOpen), typeof(bool), typeof(SfNavigationDrawer), false,
            propertyChanged: OnIsOpenChanged);

        public View ContentView
        {
            get { return (View)GetValue(ContentViewProperty); }
            set { SetValue(ContentViewProperty, value); }
        }

        public View DrawerContentView
        {
            get { return (View)GetValue(DrawerContentViewProperty); }
            set { SetValue(DrawerContentViewProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// IsOpen only flips the drawer's visibility, with no slide animation, width or backdrop,
        /// and nothing closes it on a tap outside or a swipe, unlike the Syncfusion drawer, which
        /// slides in from the side.
        /// </summary>
        private static void OnIsOpenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var drawer = ((SfNavigationDrawer)bindable).DrawerContentView;
            if (drawer != null)
                drawer.IsVisible = (bool)newValue;
        }

        private void Swap(View oldView, View newView, bool isDrawer)
        {
            if (oldView != null)
                Children.Remove(oldView);
            if (newView == null)
                return;

            // The main content stays first, so the drawer lies over it.
            if (isDrawer)
            {
                newView.IsVisible = IsOpen;
                Children.Add(newView);
            }
            else
            {
                Children.Insert(0, newView);
            }
        }
    }
}
