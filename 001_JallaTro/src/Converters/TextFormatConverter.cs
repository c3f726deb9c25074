using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    /// <summary>
    /// Formats the value with the format string given as parameter.
    /// </summary>
    public class TextFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            parameter is string format ? string.Format(culture, format, value) : value?.ToString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
