/*
 * Binding converter that returns true when the bound value equals the converter parameter. It
 * supports one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriTro.X.Common.Converters
{
    internal class BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses object.Equals, so a boxed int 1 is not equal to the string "1" given as a XAML
            // parameter.
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
