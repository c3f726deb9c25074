/*
 * A coordinate of CoordinateDimension ordinates, read as an array or through a settable indexer,
 * equatable and cloneable.
 */
using System;

namespace Lanvatec.Rmap.Gis.Coordinates
{
    public interface IRCoordinate : IEquatable<IRCoordinate>, ICloneable
    {
        int CoordinateDimension { get; }
        double[] Ordinates { get; }
        double this[int ordinate] { get; set; }
    
        /// <inheritdoc cref="ICloneable.Clone"/>
        new IRCoordinate Clone();
    }
}
