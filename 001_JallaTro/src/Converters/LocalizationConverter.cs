/*
 * Passes the value's string form through `LocalizationManager.Localize` for display.
 */
using System;
using System.Globalization;
using JallaTro.Localization.Manager;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    public class LocalizationConverter : IValueConverter
    {
        /// <summary>
        /// A null value stays null rather than being localized.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? null : LocalizationManager.Localize(value.ToString());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
