/*
 * Maps a bound image value to an `ImageSource`: existing sources pass through, http or https paths
 * become URI sources, and other non-empty strings become file sources.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JallaTro.Converters
{
    /// <summary>
    /// An image path (file name or http URL) to an ImageSource.
    /// </summary>
    public class ImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is already an `ImageSource` is returned unchanged.
            if (value is ImageSource source)
                return source;
            var path = value as string;
            if (string.IsNullOrEmpty(path))
                return null;
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return ImageSource.FromUri(new Uri(path));
            return ImageSource.FromFile(path);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
