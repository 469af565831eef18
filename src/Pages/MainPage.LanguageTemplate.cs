/*
 * Builds the item template for a language list: each item is a padded three-column grid with a
 * themed background, the bound Name on the left and the bound NativeName on the right.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriTro.X.Common.Pages
{
	public partial class MainPage : ContentPage
	{
		private DataTemplate CreateLanguageTemplate()
		{
			// The factory runs for each item the template creates, so every item gets its own grid
			// and labels.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Padding = new Thickness(10.0)
				};

				object background;
				// A page-level resource takes precedence; otherwise the application-wide one is
				// used.
				if (!Resources.TryGetValue("window_background", out background))
				{
					background = Application.Current.Resources["window_background"];
				}
				// The unboxing cast throws if the resource is not a Color.
				grid.BackgroundColor = (Color)background;

				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				// This star column holds nothing and takes the leftover width, pushing the native
				// name to the right edge.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var name = new Label
				{
					TextColor = Color.White,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				};
				// The path is resolved against each item's binding context.
				name.SetBinding(Label.TextProperty, "Name");
				Grid.SetColumn(name, 0);
				grid.Children.Add(name);

				var nativeName = new Label
				{
					TextColor = Color.Gray,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				};
				nativeName.SetBinding(Label.TextProperty, "NativeName");
				Grid.SetColumn(nativeName, 2);
				grid.Children.Add(nativeName);

				return grid;
			});
		}
	}
}
