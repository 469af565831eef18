
/*
 * Builds the favorite toggle cell for MainPage's list items: a grid whose tap runs a command taken
 * from myGrid's binding context and also raises FavoriteTapped, holding two overlaid heart images
 * whose visibility follows the item's IsFavorite value. Colors and the converter are fetched by
 * key, first from the page's resources and then from the application's.
 */
using WelriTro.X.Common.Interfaces;
using WelriTro.X.Common.Models;
using WelriTro.X.Common.Views;

using Syncfusion.ListView.XForms;

using Xamarin.Forms;

namespace WelriTro.X.Common.Pages
{
    public partial class MainPage : ContentPage
    {
        private View CreateFavoriteItemView()
        {
            // The divider resource has to exist as a Color, because unboxing the null returned for
            // a missing key throws.
            var grid = new Grid
            {
                BackgroundColor = (Color)FindStaticResource("divider"),
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ToggleFavoriteCommand", source: myGrid));
            // The "." path passes the cell's own binding context, the list item, as the command
            // parameter, while the command itself is resolved against myGrid.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            tapGesture.Tapped += FavoriteTapped;
            grid.GestureRecognizers.Add(tapGesture);

            var favoriteImage = new Image
            {
                HeightRequest = 36,
                WidthRequest = 36,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = "ic_favorite_white_36dp.png"
            };
            favoriteImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFavorite"));
            grid.Children.Add(favoriteImage);

            var notFavoriteImage = new Image
            {
                HeightRequest = 36,
                WidthRequest = 36,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = "ic_favorite_border_white_36dp.png"
            };
            notFavoriteImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFavorite", converter: (IValueConverter)FindStaticResource("notConverter")));
            grid.Children.Add(notFavoriteImage);

            return grid;
        }

        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            var application = Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Returns null when the key is in neither dictionary, and callers cast the result
            // directly.
            return null;
        }
    }
}
