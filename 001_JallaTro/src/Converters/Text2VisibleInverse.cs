/*
 * Gives true when the value is null or its `ToString` is empty, the opposite of `Text2Visible`.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    /// <summary>
    /// True when the text is empty.
    /// </summary>
    public class Text2VisibleInverse : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrEmpty(value?.ToString());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
