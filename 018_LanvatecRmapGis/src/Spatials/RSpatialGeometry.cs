/*
 * Attaches a coordinate system to a geometry. Every geometric property is read from the wrapped
 * geometry. The system only appears in CoordinateSystem and in the envelope returned through
 * IRSpatialEnveloped.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;
using Lanvatec.Rmap.Gis.Geometries;
using Lanvatec.Rmap.Gis.CoordinateSystems;

namespace Lanvatec.Rmap.Gis.Spatials
{
  public class RSpatialGeometry : IRSpatialGeometry
  {
    #region Members

    private IRGeometry _geometry;
    private IRCoordinateSystem _coordinateSystem;

    #endregion

    #region Constructor

    public RSpatialGeometry(IRGeometry geometry, IRCoordinateSystem coordinateSystem)
    {
      // Kept by reference, so later changes to the geometry, such as setting RPoint.Coordinate,
      // show through this wrapper.
      this._geometry = geometry;
      this._coordinateSystem = coordinateSystem;
    }

    #endregion

    #region IRSpatialGeometry Members

    #region IRGeometry Members

    public bool IsEmpty
    {
      get { return this._geometry.IsEmpty; }
    }

    public int CoordinatesCount
    {
      get { return this._geometry.CoordinatesCount; }
    }

    public bool HasZ
    {
      get { return this._geometry.HasZ; }
    }

    public bool HasM
    {
      get { return this._geometry.HasM; }
    }

    public RGeometryDimension Dimension
    {
      get { return this._geometry.Dimension; }
    }

    public int CoordinateDimension
    {
      get { return this._geometry.CoordinateDimension; }
    }

    IRSpatialEnvelope IRSpatialEnveloped.GetEnvelope()
    {
      // Each call wraps whatever envelope the geometry returns, tagged with this wrapper's system.
      return new RSpatialEnvelope(
          this._geometry.GetEnvelope(),
          this._coordinateSystem);
    }

    IREnvelope IREnveloped.GetEnvelope()
    {
      // The IREnveloped path returns the geometry's envelope with no system attached.
      return this._geometry.GetEnvelope();
    }

    string IRGeometry.ToWkt()
    {
      return this._geometry.ToWkt();
    }

    byte[] IRGeometry.ToWkb()
    {
      return this._geometry.ToWkb();
    }

    #endregion

    #region IRSpatial Members

    public IRCoordinateSystem CoordinateSystem
    {
      get { return this._coordinateSystem; }
    }

    #endregion

    #region IRSpatialGeometry Members

    public IRSpatialGeometry Transform(IRCoordinateSystem coordinateSystem)
    {
      throw new NotImplementedException();
    }

    #endregion

    #endregion
  }
}
