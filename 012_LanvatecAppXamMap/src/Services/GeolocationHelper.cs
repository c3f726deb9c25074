/*
 * Blends two headings in degrees: both are shifted into -180..180, the GisHelper.AngleDiffSigned
 * result is wrapped into ±180, and start plus fraction of it is taken modulo 360, which can come
 * out negative.
 */
using Lanvatec.AppXam.Core;

namespace Lanvatec.AppXam.Map.Services
{
    public static class GeolocationHelper
    {
        public static double InterpolateHeading(double start, double end, double fraction)
        {
            double d = GisHelper.AngleDiffSigned(start > 180 ? start - 360d : start, end > 180 ? end - 360d : end);
            if (d < -180)
            {
                d += 360;
            }
            else if (d > 180)
            {
                d -= 360d;
            }

            return (start + (d * fraction)) % 360d;
        }
    }
}
