/*
 * Holds a list of child geometries of one element type and derives the aggregate properties from
 * it. Count, emptiness and coordinate totals come from the whole list. The coordinate dimension
 * and the Z/M flags come from the first member. The topological dimension also comes from the
 * first member, except that mixed IRGeometry members use the highest one. The envelope is merged
 * from all members on the first request and then cached. Null members are dropped at construction,
 * and nothing in this class changes the list afterwards.
 */
using System.Linq;
using System.Collections.Generic;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
  public class RMultiGeometry<TGeometry> : RGeometry, IRMultiGeometry<TGeometry>
      where TGeometry : IRGeometry
  {
    #region Static members

    public static IRMultiGeometry<TGeometry> Empty = new RMultiGeometry<TGeometry>(new TGeometry[0]);

    #endregion

    #region Members

    private List<TGeometry> _geometries;
    private IREnvelope _envelope;

    #endregion

    #region Constructor

    public RMultiGeometry(IEnumerable<TGeometry> geometries, IREnvelope envelope)
    {
      // Null entries are filtered out and the rest copied into a list, so Count and every
      // aggregate see only non-null members; a null sequence makes Where throw
      // ArgumentNullException.
      this._geometries = geometries.Where(x => x != null).ToList();
      // A null envelope here means GetEnvelope computes it on first use; an envelope passed in is
      // returned as given, without comparing it to the members.
      this._envelope = envelope;
    }

    public RMultiGeometry(IEnumerable<TGeometry> geometries)
      : this(geometries, null)
    {
    }

    #endregion

    #region IRMutliGeometry

    #region IRMultiGeometry Members

    public int Count
    {
      get { return this._geometries.Count; }
    }

    /// <summary>
    /// Returns the highest dimension of contained instances.
    /// </summary>
    public override RGeometryDimension Dimension
    {
      get
      {
        if (this._geometries.Count == 0)
          return RGeometryDimension.Undefined;

        // When the element type is a specific interface such as IRPoint, the first member's
        // dimension stands for all of them; only IRGeometry members take the maximum, using the
        // enum's value ordering.
        if (typeof(TGeometry) != typeof(IRGeometry))
          return this._geometries[0].Dimension;

        return this._geometries.Max(x => x.Dimension);
      }
    }

    public override int CoordinateDimension
    {
      get
      {
        if (this._geometries.Count == 0)
          return 0;

        // Read from the first member alone; the other members are not compared with it.
        return this._geometries[0].CoordinateDimension;
      }
    }

    public override bool HasZ
    {
      get
      {
        if (this._geometries.Count == 0)
          return false;

        return this._geometries[0].HasZ;
      }
    }

    public override bool HasM
    {
      get
      {
        if (this._geometries.Count == 0)
          return false;

        return this._geometries[0].HasM;
      }
    }

    public IEnumerable<TGeometry> Geometries
    {
      get { return this._geometries; }
    }
    IEnumerable<IRGeometry> IRMultiGeometry.Geometries
    {
      // OfType lazily yields the members typed as IRGeometry; because nulls were removed at
      // construction, none are skipped.
      get { return this.Geometries.OfType<IRGeometry>(); }
    }

    #endregion

    #region IREnveloped Members

    public override IREnvelope GetEnvelope()
    {
      if (this._envelope == null && this._geometries.Count > 0)
      {
        // The first member's envelope is cloned, then every later member's envelope is folded into
        // that clone by Extend; the result is cached in _envelope.
        this._envelope = this._geometries[0].GetEnvelope().Clone();

        for (int i = 1; i < this._geometries.Count; i++)
          this._envelope.Extend(this._geometries[i].GetEnvelope());
      }

      // With no members, REnvelope.Empty is stored and returned, and later calls get the same
      // object.
      if (this._envelope == null)
        this._envelope = REnvelope.Empty;

      return this._envelope;
    }

    #endregion

    #region IRGeometry Members

    public override bool IsEmpty
    {
      get { return this._geometries.Count == 0; }
    }

    public override int CoordinatesCount
    {
      // Sum gives 0 for an empty list.
      get { return this._geometries.Sum(x => x.CoordinatesCount); }
    }


    #endregion

    #endregion
  }
}
