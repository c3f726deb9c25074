/*
 * Builds spatial coordinates and envelopes from plain numbers and a system, and parses the
 * 'x;y;CRS code' text written by RSpatialCoordinate.ToString2d.
 */
using System;
using System.Globalization;
using Lanvatec.Rmap.Gis.Coordinates;
using Lanvatec.Rmap.Gis.CoordinateSystems;

namespace Lanvatec.Rmap.Gis.Spatials
{
  public static class RSpatialsFactory
  {
    #region Members

    public static IRSpatialCoordinate From2d(double x, double y,
        IRCoordinateSystem coordinateSystem)
    {
      return new RSpatialCoordinate(
          RCoordinatesFactory.From2d(x, y),
          coordinateSystem);
    }

    public static IRSpatialEnvelope From2d(double xMin, double yMin, double xMax, double yMax,
        IRCoordinateSystem coordinateSystem)
    {
      return new RSpatialEnvelope(
          RCoordinatesFactory.From2d(xMin, yMin, xMax, yMax),
          coordinateSystem);
    }

    public static IRSpatialCoordinate Parse2d(string str)
    {
      // CurrentInfo makes parsing depend on the thread's culture, so text should be read with the
      // same format used by ToString2d when it was written.
      return Parse2d(str, NumberFormatInfo.CurrentInfo);
    }

    public static IRSpatialCoordinate Parse2d(string str, NumberFormatInfo nfi)
    {
      if (str == null)
        throw new ArgumentNullException("str");

      string[] items = str.Split(';');
      // Exactly three parts are required; for example, "1.5;2.5" splits into two parts and throws
      // ArgumentException.
      if (items.Length != 3)
        throw new ArgumentException("Parameter 'str' has to be in format like '123.456;123.456:wgs84'");

      try
      {
        // Format errors from Double.Parse and any error from the system lookup reach the caller
        // unchanged.
        double x = Double.Parse(items[0], nfi);
        double y = Double.Parse(items[1], nfi);
        IRCoordinateSystem cs = RCoordinateSystemsFactory.CreateFromCrsCode(items[2]);

        return RSpatialsFactory.From2d(x, y, cs);
      }
      catch (Exception)
      {
        throw;
      }
    }

    #endregion

  }
}
