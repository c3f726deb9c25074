// Value converter: true when the value is set.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    public class NullValueToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
