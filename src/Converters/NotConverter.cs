/*
 * Turns true into false and false into true in both directions, so one converter serves two-way
 * bindings that need the inverse of a bool.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace WelriTro.X.Common.Converters
{
    /// <summary>
    /// Negates a bool, both ways.
    /// </summary>
    internal class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to bool, so null or a non-bool value throws
            // InvalidCastException or NullReferenceException.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
