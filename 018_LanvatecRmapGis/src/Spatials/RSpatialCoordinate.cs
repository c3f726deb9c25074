/*
 * Pairs a coordinate with the coordinate system it is expressed in. Ordinate reads and writes go
 * straight to the wrapped coordinate. Clone calls Clone on the coordinate but shares the system
 * object. Transform asks the current system to convert the ordinates and tags the result with the
 * target system. ToString2d writes the 'x;y;CRS code' text that RSpatialsFactory.Parse2d reads
 * back.
 */
using System;
using System.Globalization;
using Lanvatec.Rmap.Gis.Coordinates;
using Lanvatec.Rmap.Gis.CoordinateSystems;

namespace Lanvatec.Rmap.Gis.Spatials
{
  public class RSpatialCoordinate : IRSpatialCoordinate
  {
    #region Members

    private IRCoordinate _coordinate;
    private IRCoordinateSystem _coordinateSystem;

    #endregion

    #region Constructor

    /// <summary>
    /// Creates new spatial coordinate from coordinates and CRS.
    /// </summary>
    /// <param name="coordinate">Coordinate.</param>
    /// <param name="coordinateSystem">CRS.</param>
    public RSpatialCoordinate(IRCoordinate coordinate, IRCoordinateSystem coordinateSystem)
    {
      this._coordinate = coordinate;
      this._coordinateSystem = coordinateSystem;
    }

    #endregion

    #region IRSpatialCoordinate Members

    #region IRCoordinate Members

    public int CoordinateDimension
    {
      get { return this._coordinate.CoordinateDimension; }
    }

    public double[] Ordinates
    {
      get { return this._coordinate.Ordinates; }
    }

    public double this[int ordinate]
    {
      get { return this._coordinate[ordinate]; }
      // Writes through to the wrapped coordinate, so every other holder of that coordinate object
      // sees the change.
      set { this._coordinate[ordinate] = value; }
    }

    #endregion

    #region IRSpatial Members

    public IRCoordinateSystem CoordinateSystem
    {
      get { return this._coordinateSystem; }
    }

    #endregion

    #endregion

    #region IRSpatialCoordinate Members

    public bool Equals(IRSpatialCoordinate other)
    {
      // The systems and the coordinates must both match, and the coordinate check receives the
      // whole spatial coordinate as an IRCoordinate; a null other throws NullReferenceException
      // when its CoordinateSystem is read.
      return this._coordinateSystem.Equals(other.CoordinateSystem)
          && this._coordinate.Equals(other);
    }

    #endregion

    #region IRCoordinate Members

    bool IEquatable<IRCoordinate>.Equals(IRCoordinate other)
    {
      // Compares through the wrapped coordinate only; the coordinate system plays no part here.
      return this._coordinate.Equals(other);
    }

    #endregion

    #region ICloneable Members

    public IRSpatialCoordinate Clone()
    {
      return new RSpatialCoordinate(
          this._coordinate.Clone(),
          this._coordinateSystem);
    }

    IRCoordinate IRCoordinate.Clone()
    {
      return this.Clone();
    }

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    #endregion

    #region IRTransformable Members

    public IRSpatialCoordinate Transform(IRCoordinateSystem coordinateSystem)
    {
      // The source system performs the conversion; this object and its coordinate stay as they
      // were.
      return new RSpatialCoordinate(
          this._coordinateSystem.Transform(coordinateSystem, this._coordinate),
          coordinateSystem);
    }

    #endregion

    #region Object Members

    public override string ToString()
    {
      // Returns Object's default text (the type name); ToString2d produces the 'x;y;CRS code'
      // form.
      return base.ToString();
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Exports 2D coordinate in format '123.456;123.456;CRS'.
    /// </summary>
    /// <returns>String with exported coordinate.</returns>
    public string ToString2d()
    {
      return this.ToString2d(NumberFormatInfo.CurrentInfo);
    }

    public string ToString2d(NumberFormatInfo nfi)
    {
      // Only exactly 2 ordinates are accepted; a 3D or empty coordinate throws.
      if (this._coordinate.CoordinateDimension != 2)
        throw new Exception(
            "function RSpatialCoordinate.ToString2d is implemented to support only two dimensional coordinate dimensions.");

      // For example, x 1.5 and y 2 with the invariant format give "1.5;2;" followed by the
      // system's CRS code.
      return string.Format("{0};{1};{2}",
          this[0].ToString(nfi),
          this[1].ToString(nfi),
          this._coordinateSystem.Properties.CrsCode);
    }

    #endregion

  }
}
