using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriTro.X.Common.Converters
{
    /// <summary>
    /// True when the bound value is null; one way only.
    /// </summary>
    internal class NullToTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
