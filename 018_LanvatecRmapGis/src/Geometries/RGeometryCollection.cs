/*
 * Multi-geometry whose members can be of mixed kinds, held as plain IRGeometry; storage, counts
 * and the envelope come from RMultiGeometry.
 */
using System.Collections.Generic;

namespace Lanvatec.Rmap.Gis.Geometries
{
  public class RGeometryCollection : RMultiGeometry<IRGeometry>
  {
    #region Constructor

    public RGeometryCollection(IEnumerable<IRGeometry> geometries)
      : base(geometries)
    {
    }

    #endregion

    #region IRSimpleGeometry Members

    /// <summary>
    /// Always Undefined, replacing the base rule that would take the highest member dimension for
    /// IRGeometry members.
    /// </summary>
    public override RGeometryDimension Dimension
    {
      get { return RGeometryDimension.Undefined; }
    }

    #endregion
  }
}
