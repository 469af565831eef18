using Xamarin.Forms;

namespace WelriTro.X.Common.Pages
{
	public partial class MainPage : ContentPage
	{
		private sealed partial class ChannelItemTemplate
		{
			/// <summary>
			/// One channel row: logo or placeholder across both rows on the left, name above
			/// language on the right.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				var grid = new Grid ();
				grid.Padding = new Thickness (5);
				// The cast throws if window_background is found nowhere, since FindResource then
				// returns null.
				grid.BackgroundColor = (Color)FindResource ("window_background");
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				// 170 fits the 160-wide logo plus its 10 right margin.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (170) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

				var logo = new Image ();
				Grid.SetRowSpan (logo, 2);
				logo.SetBinding (Image.SourceProperty, new Binding ("ImageSource"));
				logo.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("BackgroundColor"));
				logo.HeightRequest = 60d;
				logo.WidthRequest = 160d;
				logo.Margin = new Thickness (0, 0, 10, 0);
				logo.Aspect = Aspect.AspectFit;
				grid.Children.Add (logo);

				// Takes the same cell as the logo and is shown only while ImageSource is null.
				var placeholder = new Image ();
				Grid.SetRowSpan (placeholder, 2);
				placeholder.Source = "ic_tv_white_48dp.png";
				placeholder.HeightRequest = 48d;
				placeholder.WidthRequest = 48d;
				placeholder.HorizontalOptions = LayoutOptions.Center;
				placeholder.VerticalOptions = LayoutOptions.Center;
				placeholder.SetBinding (VisualElement.IsVisibleProperty, new Binding ("ImageSource", converter: (IValueConverter)FindResource ("nullToTrueConverter")));
				grid.Children.Add (placeholder);

				var nameLabel = new Label ();
				Grid.SetRow (nameLabel, 0);
				Grid.SetColumn (nameLabel, 1);
				nameLabel.SetBinding (Label.TextProperty, new Binding ("Name"));
				nameLabel.TextColor = Color.White;
				nameLabel.FontSize = Device.GetNamedSize (NamedSize.Medium, typeof (Label));
				nameLabel.FontAttributes = FontAttributes.Bold;
				grid.Children.Add (nameLabel);

				var languageLabel = new Label ();
				Grid.SetRow (languageLabel, 1);
				Grid.SetColumn (languageLabel, 1);
				languageLabel.SetBinding (Label.TextProperty, new Binding ("Language"));
				languageLabel.TextColor = Color.Gray;
				languageLabel.FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label));
				grid.Children.Add (languageLabel);

				return grid;
			}

			private object FindResource (string key)
			{
				object value;
				// Parents are searched in their stored order and the first that has the key wins;
				// application resources come last.
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						var element = parent as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue (key, out value))
							return value;
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
					return value;
				return null;
			}
		}
	}
}
