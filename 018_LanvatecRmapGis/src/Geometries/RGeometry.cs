/*
 * Abstract base for geometries: subclasses such as RPoint and RMultiGeometry supply emptiness,
 * coordinate counts, topological and coordinate dimensions, the Z and M flags, and the envelope.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
  public abstract class RGeometry : IRGeometry
  {
    #region Constructos

    protected RGeometry()
    {
    }

    #endregion

    #region IRGeometry

    #region IRGeometry Members

    public abstract bool IsEmpty { get; }

    public abstract int CoordinatesCount { get; }

    public string ToWkt()
    {
      throw new NotImplementedException();
    }

    public byte[] ToWkb()
    {
      throw new NotImplementedException();
    }

    public abstract RGeometryDimension Dimension { get; }

    public abstract int CoordinateDimension { get; }

    public abstract bool HasZ { get; }

    public abstract bool HasM { get; }

    #endregion

    #endregion

    #region IREnveloped Members

    /// <summary>
    /// RMultiGeometry merges the results of this method across its members and calls Clone on the
    /// first one, so an implementation has to return a non-null envelope.
    /// </summary>
    public abstract IREnvelope GetEnvelope();

    #endregion

    #region Object Members

    public override string ToString()
    {
      return this.ToWkt();
    }

    #endregion
  }
}
