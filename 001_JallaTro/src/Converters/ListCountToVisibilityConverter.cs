/*
 * Gives true only for an `ICollection` with at least one item, for show-if-non-empty bindings.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    /// <summary>
    /// True when the list has items.
    /// </summary>
    public class ListCountToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Null, or an enumerable that isn't an `ICollection`, yields false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ICollection list && list.Count > 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
