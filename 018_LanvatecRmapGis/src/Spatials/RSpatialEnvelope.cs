/*
 * Pairs an envelope with a coordinate system. Min, Max and Center wrap the envelope's coordinates
 * in a new RSpatialCoordinate on every call. The public spatial overloads first pass the other
 * operand's system through EqualsOrUnknown and throw NotImplementedException when it fails, since
 * no reprojection is attempted. The explicit IREnvelope overloads skip that check. Extend changes
 * the wrapped envelope in place, while Intersection, Union, Clone and Transform return new
 * objects.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;
using Lanvatec.Rmap.Gis.CoordinateSystems;

namespace Lanvatec.Rmap.Gis.Spatials
{
  public class RSpatialEnvelope : IRSpatialEnvelope
  {
    #region Members

    private IREnvelope _envelope;
    private IRCoordinateSystem _coordinateSystem;

    #endregion

    #region Constructor

    public RSpatialEnvelope(IREnvelope envelope, IRCoordinateSystem coordinateSystem)
    {
      // The envelope is kept by reference, so Extend on this object also changes the envelope seen
      // by whoever passed it in.
      this._envelope = envelope;
      this._coordinateSystem = coordinateSystem;
    }

    public RSpatialEnvelope(IRCoordinate min, IRCoordinate max, IRCoordinateSystem coordinateSystem)
      : this(new REnvelope(min, max), coordinateSystem)
    {
    }

    #endregion

    #region IRSPatialEnvelope

    #region IREnvelope Members

    public int CoordinateDimension
    {
      get { return this._envelope.CoordinateDimension; }
    }

    public IRSpatialCoordinate Min
    {
      // A fresh wrapper on each call, so two calls never return the same object; the ordinates are
      // those of the wrapped envelope's Min.
      get { return new RSpatialCoordinate(this._envelope.Min, this._coordinateSystem); }
    }
    IRCoordinate IREnvelope.Min
    {
      get { return this.Min; }
    }

    public IRSpatialCoordinate Max
    {
      get { return new RSpatialCoordinate(this._envelope.Max, this._coordinateSystem); }
    }
    IRCoordinate IREnvelope.Max
    {
      get { return this.Max; }
    }

    public IRSpatialCoordinate Center
    {
      get { return new RSpatialCoordinate(this._envelope.Center, this._coordinateSystem); }
    }
    IRCoordinate IREnvelope.Center
    {
      get { return this.Center; }
    }

    public double GetSize(int ordinate)
    {
      return this._envelope.GetSize(ordinate);
    }
    public void Extend(IRSpatialCoordinate coordinate)
    {
      // The system check runs before anything changes, so a rejected call leaves the envelope as
      // it was.
      if (!this.CoordinateSystem.EqualsOrUnknown(coordinate.CoordinateSystem))
        throw new NotImplementedException();

      this._envelope.Extend(coordinate);
    }
    void IREnvelope.Extend(IRCoordinate coordinate)
    {
      // Interface path: there is no system check, and the coordinate is merged by its ordinates
      // alone.
      this._envelope.Extend(coordinate);
    }
    public void Extend(IRSpatialEnvelope envelope)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(envelope.CoordinateSystem))
        throw new NotImplementedException();

      this._envelope.Extend(envelope);
    }
    void IREnvelope.Extend(IREnvelope envelope)
    {
      this._envelope.Extend(envelope);
    }
    void IREnvelope.Extend(double size)
    {
      // Growing by a size has no spatial overload and goes straight to the inner envelope.
      this._envelope.Extend(size);
    }

    public bool Overlaps(IRSpatialCoordinate coordinate)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(coordinate.CoordinateSystem))
        throw new NotImplementedException();

      return this._envelope.Overlaps(coordinate);
    }
    bool IREnvelope.Overlaps(IRCoordinate coordinate)
    {
      return this._envelope.Overlaps(coordinate);
    }
    public bool Overlaps(IRSpatialEnvelope envelope)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(envelope.CoordinateSystem))
        throw new NotImplementedException();

      return this._envelope.Overlaps(envelope);
    }
    bool IREnvelope.Overlaps(IREnvelope envelope)
    {
      return this._envelope.Overlaps(envelope);
    }

    public IRSpatialEnvelope Intersection(IRSpatialEnvelope envelope)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(envelope.CoordinateSystem))
        throw new NotImplementedException();

      // The result takes this envelope's system, not the argument's.
      return new RSpatialEnvelope(this._envelope.Intersection(envelope), this.CoordinateSystem);
    }
    IREnvelope IREnvelope.Intersection(IREnvelope envelope)
    {
      // The plain interface result is the inner envelope's answer and carries no coordinate
      // system.
      return this._envelope.Intersection(envelope);
    }

    public IRSpatialEnvelope Union(IRSpatialEnvelope envelope)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(envelope.CoordinateSystem))
        throw new NotImplementedException();

      return new RSpatialEnvelope(this._envelope.Union(envelope), this.CoordinateSystem);
    }
    IREnvelope IREnvelope.Union(IREnvelope envelope)
    {
      return this._envelope.Union(envelope);
    }

    public bool Contains(IRSpatialCoordinate coordinate)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(coordinate.CoordinateSystem))
        throw new NotImplementedException();

      return this._envelope.Contains(coordinate);
    }
    bool IREnvelope.Contains(IRCoordinate coordinate)
    {
      return this._envelope.Contains(coordinate);
    }
    public bool Contains(IRSpatialEnvelope envelope)
    {
      if (!this.CoordinateSystem.EqualsOrUnknown(envelope.CoordinateSystem))
        throw new NotImplementedException();

      return this._envelope.Contains(envelope);
    }
    bool IREnvelope.Contains(IREnvelope envelope)
    {
      return this._envelope.Contains(envelope);
    }

    #endregion

    #region IREnvelope Members

    public bool Equals(IRSpatialEnvelope other)
    {
      // Needs equal systems and equal envelopes, and the other wrapper itself is passed to the
      // inner Equals as an IREnvelope; a null other throws when its system is read.
      return
          this._coordinateSystem.Equals(other.CoordinateSystem) &&
          this._envelope.Equals(other);
    }

    #endregion

    #region ICloneable Members

    public IRSpatialEnvelope Clone()
    {
      // Calls Clone on the inner envelope but shares the system object.
      return new RSpatialEnvelope(this._envelope.Clone(), this._coordinateSystem);
    }

    #endregion

    #region IRSpatial Members

    public IRCoordinateSystem CoordinateSystem
    {
      get { return this._coordinateSystem; }
    }

    #endregion

    #region IREnvelope Members

    IREnvelope IREnvelope.Clone()
    {
      return this.Clone();
    }

    #endregion

    #region IREnvelope<IRSpatialCoordinate> Members

    bool IEquatable<IREnvelope>.Equals(IREnvelope other)
    {
      // Compares through the wrapped envelope only; the system is ignored.
      return this._envelope.Equals(other);
    }

    #endregion

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    #endregion

    #region IRTransformable<IRSpatialEnvelope> Members

    public IRSpatialEnvelope Transform(IRCoordinateSystem coordinateSystem)
    {
      // Only the Min and Max corners are transformed, and the new envelope is the box built from
      // those two transformed points.
      return new RSpatialEnvelope(
          this.Min.Transform(coordinateSystem),
          this.Max.Transform(coordinateSystem),
          coordinateSystem);
    }

    #endregion

    #endregion
  }
}
