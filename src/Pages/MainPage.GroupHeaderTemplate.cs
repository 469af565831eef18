/*
 * Builds the template for grouped list headers: a bold label bound to each group's Key.Name inside
 * a colored view, with colors looked up in page resources first, then application resources.
 */
using Xamarin.Forms;

namespace WelriTro.X.Common.Pages
{
    public partial class MainPage
    {
        private DataTemplate CreateGroupHeaderTemplate()
        {
            // The factory runs for each header cell created, so no views are shared between cells.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontSize = 22,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)FindResource("icons"),
                    Margin = new Thickness(20.0, 0.0, 20.0, 0.0)
                };
                // Resolved against each header's binding context, so that object must expose Key
                // with a Name.
                label.SetBinding(Label.TextProperty, "Key.Name");

                var content = new ContentView
                {
                    BackgroundColor = (Color)FindResource("group_header"),
                    Content = label
                };

                return new ViewCell
                {
                    View = content
                };
            });
        }

        /// <summary>
        /// Returns null when neither dictionary has the key, and the Color casts above cannot unbox
        /// null.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
