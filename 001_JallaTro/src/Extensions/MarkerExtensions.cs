/*
 * Builds a map marker name from a color's RGB hex, e.g. opaque red gives marker_FF0000-128.
 */
using Xamarin.Forms;

namespace JallaTro.Extensions
{
    public static class MarkerExtensions
    {
        public static string ToMapMarker(this Color color)
        {
            return $"marker_{color.ToHex().Substring(3)}-128";
        }
    }
}
