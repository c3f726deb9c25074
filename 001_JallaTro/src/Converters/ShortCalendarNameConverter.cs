using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    /// <summary>
    /// A calendar day or month name shortened to its first three letters.
    /// </summary>
    public class ShortCalendarNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value?.ToString();
            return name != null && name.Length > 3 ? name.Substring(0, 3) : name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
