/*
 * An ordered, indexable sequence of coordinates with its own dimension, first and last access,
 * single-ordinate lookup, a closed state and a Close operation, which also reports its envelope.
 */
using System.Collections.Generic;

namespace Lanvatec.Rmap.Gis.Coordinates
{
    public interface IRCoordinateSequence : IEnumerable<IRCoordinate>, IREnveloped
    {
        int CoordinateDimension { get; }
        int Count { get; }
        IRCoordinate this[int index] { get; }
        IRCoordinate First { get; }
        IRCoordinate Last { get; }

        bool IsClosed { get; }
        
        double GetOrdinate(int index, int ordinate);
    
        /// <inheritdoc cref="ICloneable.Clone"/>
        new IRCoordinateSequence Clone();

        void Close();
    }
}
