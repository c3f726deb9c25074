/*
 * Uppercases the value's text with the binding culture.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    public class UppercaseConverter : IValueConverter
    {
        /// <summary>
        /// Falls back to the current culture when none is given; null values stay null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value?.ToString().ToUpper(culture ?? CultureInfo.CurrentCulture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
