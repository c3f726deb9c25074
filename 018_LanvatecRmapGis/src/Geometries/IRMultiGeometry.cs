/*
 * Collections of geometries treated as one geometry; the generic form narrows Geometries to a
 * member type and is covariant through its out parameter.
 */
using System.Collections.Generic;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public interface IRMultiGeometry : IRGeometry, IREnveloped
    {
        int Count { get; }
        IEnumerable<IRGeometry> Geometries { get; }
    }

    public interface IRMultiGeometry<out TGeometry> : IRMultiGeometry, IRGeometry, IREnveloped where TGeometry : IRGeometry
    {
        new IEnumerable<TGeometry> Geometries { get; }
    }
}
