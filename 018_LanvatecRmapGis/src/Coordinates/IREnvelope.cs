/*
 * Contract for an axis-aligned box defined by Min and Max corner coordinates. Extend grows the box
 * in place by a coordinate, another envelope or a margin, Overlaps and Contains test coordinates
 * or envelopes, and Intersection and Union combine two boxes into a result envelope.
 */
using System;

namespace Lanvatec.Rmap.Gis.Coordinates
{
    public interface IREnvelope : IEquatable<IREnvelope>, ICloneable
    {
        int CoordinateDimension { get; }
        IRCoordinate Min { get; }
        IRCoordinate Max { get; }
        IRCoordinate Center { get; }

        double GetSize(int ordinate);

        void Extend(IRCoordinate coordinate);
        void Extend(IREnvelope envelope);
        void Extend(double size);

        bool Overlaps(IRCoordinate coordinate);
        bool Overlaps(IREnvelope envelope);

        bool Contains(IRCoordinate coordinate);
        bool Contains(IREnvelope envelope);

        IREnvelope Intersection(IREnvelope envelope);
        IREnvelope Union(IREnvelope envelope);
    
        /// <inheritdoc cref="ICloneable.Clone"/>
        new IREnvelope Clone();
    }
}
