/*
 * Inverts a boolean binding in both directions.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    public class NegateConverter : IValueConverter
    {
        /// <summary>
        /// Only a true bool gives false; null or any non-bool value gives true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value, targetType, parameter, culture);
    }
}
