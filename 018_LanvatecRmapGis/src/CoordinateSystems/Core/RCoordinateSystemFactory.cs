/*
 * Turns a textual CRS code such as "EPSG:3794" into a ready coordinate system object;
 * createUnknown instead wraps an area and unit in an RUnknownCoordinateSystem. createFromCrsCode
 * splits the code with RCrsId's static parsers, then matches the authority and number against a
 * fixed table. Each match sets a display name and a canonical number, and several input numbers
 * can share one canonical number. A second chain, keyed on that canonical number, builds the
 * ellipsoid, datum, axes, valid area and projection from shared defaults, and each branch
 * overrides only what differs. The two Google Mercator codes return early, and a code missing from
 * the table yields null.
 */
using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection;
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RCoordinateSystemFactory
    {
        /// <summary>
        /// Private, so the class cannot be instantiated and is used only through its static
        /// methods.
        /// </summary>
        private RCoordinateSystemFactory()
        {
        }
        /// <summary>
        /// Horizontal and vertical values both use the given unit, and conversion to WGS84 copies
        /// coordinates unchanged.
        /// </summary>
        public static RCoordinateSystem createUnknown(REnvelope validArea, RUnit units)
        {
            return new RUnknownCoordinateSystem(validArea, units);
        }

        public static RCoordinateSystem createFromCrsCode(String crsCode)
        {
            // Upper-casing first makes matching case-insensitive, so "epsg:4326" and "EPSG:4326"
            // give the same system, and the upper-cased form is what ends up in the crsId.
            crsCode = crsCode.ToUpper();

            RCoordinateSystem cs = null;
            RCrsId crsId = null;
            // The authority is the text before the first colon and the number is the text after
            // it. With no colon the authority is empty and the number is -1, and a non-numeric
            // tail also gives -1. Such codes pass every branch without a match and end in null.
            String crsCodeAuthority = RCrsId.getCrsCodeAuthority(crsCode);
            int crsCodeNumber = RCrsId.getCrsCodeNumber(crsCode, crsCodeAuthority);

            // Canonical number chosen by the first chain; it stays 0 when nothing matches, which
            // is the signal to return null below.
            int number = 0;
            String name = null;
            // Shared defaults: a whole-world longitude/latitude area with upperLeft at the
            // north-west corner, X/Y/H axes for projected systems, Lon/Lat/h axes for geographic
            // ones, and a datum without WGS84 transform parameters. Branches replace only what
            // differs.
            REnvelope validArea = new REnvelope(new RCoordinate(-180.0, 90.0),
                    new RCoordinate(180.0, -90.0));
            // Passed as the horizontal units argument of every projected system built here and to
            // each projection constructor; it holds the linear metre unit unless a branch replaces
            // it.
            RUnit angular = RUnit.createLinearUnit(RUnit.METER);
            // Passed as the vertical unit of every system built here.
            RUnit linear = RUnit.createLinearUnit(RUnit.METER);
            RAxisInfo geoAxisInfo = new RAxisInfo("X", "Y", "H", 1);
            RAxisInfo geogAxisInfo = new RAxisInfo("Lon", "Lat", "h", 2);
            // Default ellipsoid and datum; the branches for 4326, 3395, 32662, the AUTO numbers
            // and 32634 build on these unchanged.
            REllipsoid ellipsoid = new REllipsoid(6378137.0, 298.257223563);
            RToWgs84Parameters transformParameters = null;
            RGeodeticDatum geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0,
                    transformParameters);
            RProjection projection;

            // Only GOOGLE:41001 takes this branch; EPSG:41001 and AUTO:41001 reach the World
            // Mercator entry instead. The result is built and returned here, skipping the
            // canonical-number step.
            if (crsCodeAuthority.Equals("GOOGLE") && crsCodeNumber == 41001)
            {
                crsId = new RCrsId(crsCode, "WGS84 / Google Mercator");
                // The latitude range is narrowed to ±85.0511287798066 and the axes are renamed
                // E/N; the default datum stays.
                validArea = new REnvelope(new RCoordinate(-180.0, 85.0511287798066), new RCoordinate(180.0, -85.0511287798066));
                geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                projection = new RGoogleMercatorProjection();
                // The horizontal unit becomes createLinearUnit(DEGREE), a linear unit whose factor
                // to metres is 111321.0.
                angular = RUnit.createLinearUnit(RUnit.DEGREE);
                return new RProjectedCoordinateSystem(crsId, validArea, angular, linear,
                geoAxisInfo, geodeticDatum, projection);
            }
            else if (crsCodeAuthority.Equals("EPSG") || crsCodeAuthority.Equals("AUTO"))
            {
                // Each entry here only sets the name stored in the crsId and the canonical number
                // used by the second chain; nothing is built yet.
                if (crsCodeNumber == 4326)
                {
                    name = "WGS84";
                    number = 4326;
                }
                else if (crsCodeNumber == 4979)
                {
                    // EPSG:4979 reuses the 4326 geographic setup, so it gets the same datum and
                    // axes but keeps its own code and the name "WGS84 (3D)".
                    name = "WGS84 (3D)";
                    number = 4326;
                }
                else if (crsCodeNumber == 4269)
                {
                    name = "NAD83";
                    number = 4269;
                }
                else if (crsCodeNumber == 4267)
                {
                    name = "NAD27";
                    number = 4267;
                }
                else if (crsCodeNumber == 42002)
                {
                    name = "WGS84 / Auto Transverse Mercator";
                    number = 42002;
                }
                else if (crsCodeNumber == 42003)
                {
                    name = "WGS84 / Auto Orthographic";
                    number = 42003;
                }
                else if (crsCodeNumber == 42004)
                {
                    name = "WGS84 / Auto Equirectangular";
                    number = 42004;
                }
                else if (crsCodeNumber == 3395 || crsCodeNumber == 41001 ||
                        crsCodeNumber == 54004)
                {
                    // Three input numbers, 3395, 41001 and 54004, share the World Mercator setup
                    // under canonical number 3395.
                    name = "WGS84 / World Mercator";
                    number = 3395;
                }
                else if (crsCodeNumber == 42310)
                {
                    name = "WGS84+GRS80 / Mercator";
                    number = 42310;
                }
                else if (crsCodeNumber == 32662)
                {
                    name = "WGS84 / Plate Carree";
                    number = 32662;
                }
                else if (crsCodeNumber == 3787)
                {
                    name = "MGI / Slovene National Grid (D48/GK)";
                    number = 3787;
                }
                else if (crsCodeNumber == 3794)
                {
                    name = "Slovenia 1996 / Slovene National Grid (D96/TM)";
                    number = 3794;
                }
                else if (crsCodeNumber == 2170)
                {
                    name = "MGI / Slovenia Grid (D48)";
                    // Number 2170 is built exactly like 3787; only its name differs.
                    number = 3787;
                }
                else if (crsCodeNumber == 27700)
                {
                    name = "OSGB1936 / British National Grid";
                    number = 27700;
                }
                else if (crsCodeNumber == 2326)
                {
                    name = "Hong Kong 1980 Grid System";
                    number = 2326;
                }
                else if (crsCodeNumber == 32634)
                {
                    name = "WGS 84 / UTM zone 34N";
                    number = 32634;
                }
                else if (crsCodeNumber == 3857)
                {
                    // EPSG:3857 and AUTO:3857 are built the same way as GOOGLE:41001 and returned
                    // at once.
                    crsId = new RCrsId(crsCode, "WGS84 / Google Mercator");
                    validArea = new REnvelope(new RCoordinate(-180.0, 85.0511287798066), new RCoordinate(180.0, -85.0511287798066));
                    geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                    projection = new RGoogleMercatorProjection();
                    angular = RUnit.createLinearUnit(RUnit.DEGREE);
                    return new RProjectedCoordinateSystem(crsId, validArea, angular, linear,
                            geoAxisInfo, geodeticDatum, projection);
                }
            }

            // Reached when the authority is not GOOGLE, EPSG or AUTO, or when its number is absent
            // from the table above.
            if (number == 0)
            {
                return null;
            }

            // Built from the caller's code rather than the canonical number, so aliases keep their
            // own identity. For example, "EPSG:4979" yields crsCodeNumber 4979 and crsUniqueId
            // 4979 even though it is set up as 4326.
            crsId = new RCrsId(crsCode, name);

            if (number == 4326)
            {
                // Geographic systems take the datum as is and get the shared whole-world default
                // area.
                cs = new RGeographicCoordinateSystem(crsId, validArea, linear,
                        geogAxisInfo, geodeticDatum);
            }
            else if (number == 4269)
            {
                // 4269 replaces only the ellipsoid's second argument, 298.257223563 becoming
                // 298.257222101, and keeps a datum with no transform parameters.
                ellipsoid = new REllipsoid(6378137.0, 298.257222101);
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                cs = new RGeographicCoordinateSystem(crsId, validArea, linear,
                        geogAxisInfo, geodeticDatum);
            }
            else if (number == 4267)
            {
                // This area covers North America, with x running from -172 to -52.
                validArea = new REnvelope(new RCoordinate(-172.0, 72.0),
                        new RCoordinate(-52.0, 8.0));
                ellipsoid = new REllipsoid(6378206.4, 294.978698213898);
                // The datum gets its own ellipsoid and seven numeric values in RToWgs84Parameters;
                // the last argument passes arc-seconds as the angular unit.
                transformParameters =
                        new RToWgs84Parameters(-8.0, 160.0, 176.0, 0.0, 0.0, 0.0,
                        0.0, RUnit
                        .createAngularUnit(RUnit.ARC_SECOND));
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                cs = new RGeographicCoordinateSystem(crsId, validArea, linear, geogAxisInfo,
                    geodeticDatum);
            }
            else if (number == 3395)
            {
                // 3395 and 42310 share this valid area, limited to 84 north and 80 south, and the
                // E/N axis names, and both call RMercator1SpProjection with the same arguments.
                validArea = new REnvelope(new RCoordinate(-180.0, 84.0),
                        new RCoordinate(180.0, -80.0));
                geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                projection = new RMercator1SpProjection(ellipsoid, 0.0, 0.0, 1.0, 0.0, 0.0, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 42310)
            {
                validArea = new REnvelope(new RCoordinate(-180.0, 84.0),
                        new RCoordinate(180.0, -80.0));
                geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                // The only difference from 3395 is this ellipsoid and a datum built on it. They
                // are created before the projection so that the projection receives the new
                // ellipsoid.
                ellipsoid = new REllipsoid(6378137.0, 298.257222101);
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                projection = new RMercator1SpProjection(ellipsoid, 0.0, 0.0, 1.0, 0.0, 0.0, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 32662)
            {
                // Plate Carree keeps the default whole-world area and the X/Y/H axes.
                projection = new REqudistantCylindricalProjection(ellipsoid, 0.0, 0.0, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 42002)
            {
                // 42002, 42003 and 42004 build RAutoProjectedCoordinateSystem rather than
                // RProjectedCoordinateSystem, with projection arguments fixed here.
                validArea = new REnvelope(new RCoordinate(-180.0, 80.0),
                        new RCoordinate(180.0, -80.0));
                projection = new RTransverseMercatorProjection(ellipsoid, 0.0, 0.0, 0.9996,
                        500000.0, 0.0, angular);
                cs = new RAutoProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 42003)
            {
                validArea = new REnvelope(new RCoordinate(-180.0, 90.0),
                        new RCoordinate(180.0, -90.0));
                projection = new ROrthographicObliqueProjection(ellipsoid, 0.0, 0.0, angular);
                cs = new RAutoProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 42004)
            {
                // 42004 uses the same projection class and arguments as 32662 and differs only in
                // the system class it returns.
                projection = new REqudistantCylindricalProjection(ellipsoid, 0.0,
                        0.0, angular);
                cs = new RAutoProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 3787)
            {
                // 3787 and 3794 share this area, the Y/X axis names and identical
                // RTransverseMercatorProjection arguments. They differ in the ellipsoid and in
                // whether the datum carries transform parameters.
                validArea = new REnvelope(new RCoordinate(13.33, 46.89), new RCoordinate(16.72,
                        45.33));
                geoAxisInfo = new RAxisInfo("Y", "X", "H", 2);
                ellipsoid = new REllipsoid(6377397.155, 299.1528128);
                transformParameters =
                        new RToWgs84Parameters(426.9, 142.6, 460.1, 4.91, 4.49, -12.42, 17.1,
                        RUnit.createAngularUnit(RUnit.ARC_SECOND));
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                projection = new RTransverseMercatorProjection(
                        ellipsoid, 0.0, 15.0, 0.9999, 5.0e5, -5.0e6, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear, geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 3794)
            {
                validArea = new REnvelope(new RCoordinate(13.33, 46.89),
                        new RCoordinate(16.72,
                                45.33));
                geoAxisInfo = new RAxisInfo("Y", "X", "H", 2);
                ellipsoid = new REllipsoid(6378137.0, 298.257222101);
                transformParameters = null;
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                projection = new RTransverseMercatorProjection(ellipsoid, 0.0, 15.0,
                        0.9999, 5.0e5, -5.0e6, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear,
                        geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 27700)
            {
                validArea = new REnvelope(new RCoordinate(-27.0, 64.0),
                        new RCoordinate(3.5, 48.0));
                geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                ellipsoid = new REllipsoid(6377563.396, 299.3249646);
                // 27700 gets its own area, ellipsoid, seven transform values and projection.
                // Unlike the other Transverse Mercator calls, the first number after the ellipsoid
                // is 49 rather than 0.0.
                transformParameters = new RToWgs84Parameters(446.448, -125.157,
                        542.06, 0.150, 0.247, 0.842, -20.489, RUnit.createAngularUnit(
                        RUnit.ARC_SECOND));
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                projection = new RTransverseMercatorProjection(
                        ellipsoid, 49, -2.0, 0.9996012717, 400000.0, -100000.0, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear,
                        geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 2326)
            {
                validArea = new REnvelope(new RCoordinate(113.89, 22.62),
                        new RCoordinate(114.57, 22.16));
                geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                ellipsoid = new REllipsoid(6378388, 297.0000000000601);
                // 2326 follows the same pattern, with its own area, ellipsoid, seven transform
                // values and projection arguments.
                transformParameters = new RToWgs84Parameters(-162.619, -276.959,
                        -161.764, 0.067753, -2.24365, -1.15883, -1.09425, RUnit
                        .createAngularUnit(RUnit.ARC_SECOND));
                geodeticDatum = new RGeodeticDatum(ellipsoid, 0.0, transformParameters);
                projection = new RTransverseMercatorProjection(ellipsoid, 22.31213333333334,
                        114.1785555555556, 1.0, 836694.05, 819069.8, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear,
                        geoAxisInfo, geodeticDatum, projection);
            }
            else if (number == 32634)
            {
                validArea = new REnvelope(new RCoordinate(18f, 0f), new RCoordinate(24f,
                        84f));
                geoAxisInfo = new RAxisInfo("E", "N", "H", 1);
                // 32634 keeps the default ellipsoid and datum; its float literals are widened to
                // double.
                projection = new RTransverseMercatorProjection(ellipsoid, 0.0,
                        21.0f, 0.9996, 500000.0, 0.0, angular);
                cs = new RProjectedCoordinateSystem(crsId, validArea, angular, linear,
                        geoAxisInfo, geodeticDatum, projection);
            }

            // cs is non-null here, because each canonical number set in the first chain has a
            // matching branch above.
            return cs;
        }
    }
}
