/*
 * Maps a geometry interface type to its topological dimension (point, curve or surface), treating
 * the single and multi variants alike; any other type yields Undefined.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
  public static class RGeometriesFactory
  {
    #region Static members

    public static RGeometryDimension GetDimension(Type type)
    {
      // Matching uses exact type equality, so a concrete class such as typeof(RPoint), or an
      // interface derived from IRPoint, falls through to Undefined.
      if (type == typeof(IRPoint) || type == typeof(IRMultiGeometry<IRPoint>))
        return RGeometryDimension.Point;

      if (type == typeof(IRPolyline) || type == typeof(IRMultiGeometry<IRPolyline>))
        return RGeometryDimension.Curve;

      if (type == typeof(IRPolygon) || type == typeof(IRMultiGeometry<IRPolygon>))
        return RGeometryDimension.Surface;

      return RGeometryDimension.Undefined;
    }

    #endregion
  }
}
