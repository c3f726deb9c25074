/*
 * Supplies shared coordinate-system instances and creation helpers, plus extension methods that
 * convert between meters and map units per pixel through TrueMetersPerUnit.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    public static class RCoordinateSystemsFactory
    {
        /// <summary>
        /// Single shared unknown instance; EqualsOrUnknown compares against it by reference.
        /// </summary>
        public static IRCoordinateSystem Unknown = new RUnknownCoordinateSystem();
        // http://spatialreference.org/ref/epsg/4326/
        public static IRCoordinateSystem Wgs84 = CreateFromCrsCode("EPSG:4326");

        public static IRCoordinateSystem CreateFromCrsCode(string crsCode)
        {
            throw new RCoordinateSystemException("Cannot create CRS from code " + crsCode);
        }

        public static IRCoordinateSystem CreateFromCrsCodeOLD(string crsCode)
        {
            try
            {
                // Null, empty or any casing of UNKNOWN yields the shared unknown system. Any other
                // failure is replaced by a generic exception without its cause.
                if (string.IsNullOrEmpty(crsCode) || crsCode.Equals("UNKNOWN", StringComparison.OrdinalIgnoreCase))
                {
                    return Unknown;
                }

                return new RCoordinateSystem()
                {
                    CoreCs = Core.RCoordinateSystemFactory.createFromCrsCode(crsCode)
                };
            }
            catch (Exception)
            {
                throw new RCoordinateSystemException("Cannot create CRS. Unknown error");
            }
        }

        public static double GetUnitsPerPixel(this IRCoordinateSystem self, IRCoordinate point, double metersPerPixel)
        {
            // Example: 10 m per pixel at a point where one unit spans 111,124 m gives about
            // 0.00009 units per pixel.
            return metersPerPixel / self.TrueMetersPerUnit(point, null);
        }

        public static double GetMetersPerPixel(this IRCoordinateSystem self, IRCoordinate point, double unitsPerPixel)
        {
            return self.TrueMetersPerUnit(point, null) * unitsPerPixel;
        }
    }
}
