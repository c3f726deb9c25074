/*
 * A single-coordinate geometry that records whether its coordinate carries Z and M values. The
 * constructor checks those flags against the coordinate's dimension. The envelope is a degenerate
 * box whose min and max are both the point's coordinate.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
  public class RPoint : RGeometry, IRPoint
  {
    #region Static members

    public static IRPoint Empty = new RPoint(RCoordinate.Empty);

    #endregion

    #region Members

    private IRCoordinate _coordinate;
    private bool _hasZ;
    private bool _hasM;

    #endregion

    #region Constructor

    public RPoint(IRCoordinate coordinate)
      : this(coordinate, coordinate.CoordinateDimension > 2, coordinate.CoordinateDimension > 3)
    {
    }

    public RPoint(IRCoordinate coordinate, bool hasZ, bool hasM)
    {
      this._coordinate = coordinate;
      this._hasZ = hasZ;
      this._hasM = hasM;

      // Either flag needs at least 3 ordinates, both flags need at least 4, and no flags allows at
      // most 2. For example, hasZ with 2 ordinates throws, 3 ordinates with neither flag throws,
      // and a 0-dimensional coordinate with no flags passes.
      if (this._hasZ && this.CoordinateDimension < 3)
        throw new ArgumentException("HasZ");
      if (this._hasM && this.CoordinateDimension < 3)
        throw new ArgumentException("HasM");
      if (this._hasZ && this._hasM && this.CoordinateDimension < 4)
        throw new ArgumentException("HasM & HasZ");
      if (!this._hasZ && !this._hasM && this.CoordinateDimension > 2)
        throw new ArgumentException("HasM & HasZ");

    }

    public RPoint(double x, double y)
      : this(new RCoordinate(x, y))
    {
    }

    #endregion

    #region IRPoint

    #region IRSimpleGeometry Members

    public override RGeometryDimension Dimension
    {
      get { return RGeometryDimension.Point; }
    }

    public override int CoordinateDimension
    {
      get { return this._coordinate.CoordinateDimension; }
    }

    public override bool HasZ
    {
      get { return this._hasZ; }
    }

    public override bool HasM
    {
      get { return this._hasM; }
    }

    #endregion

    #region IRPoint Members

    public IRCoordinate Coordinate
    {
      get { return this._coordinate; }
      // The setter replaces the coordinate without rechecking the Z/M flags fixed by the
      // constructor.
      set { this._coordinate = value; }
    }

    #endregion

    #region IRGeometry Members

    public override IREnvelope GetEnvelope()
    {
      // Min and max are the same coordinate object.
      return new REnvelope(this._coordinate, this._coordinate);
    }

    public override bool IsEmpty
    {
      // A coordinate with no ordinates marks the point as empty, which makes CoordinatesCount 0.
      get { return this._coordinate.CoordinateDimension == 0; }
    }

    public override int CoordinatesCount
    {
      // An empty point has no coordinates.
      get { return this.IsEmpty ? 0 : 1; }
    }

    #endregion

    #endregion

  }
}
