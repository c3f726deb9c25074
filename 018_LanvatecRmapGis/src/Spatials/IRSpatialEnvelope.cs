/*
 * Envelope that carries a coordinate system. It redeclares the IREnvelope corners, centre and
 * Clone with spatial types and adds Extend, Overlaps, Contains, Intersection and Union overloads
 * that take spatial coordinates and envelopes. Callers holding spatial values thus get spatial
 * results and can Transform the whole envelope into another coordinate system.
 */
using System;
using Lanvatec.Rmap.Gis.CoordinateSystems;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Spatials
{
    public interface IRSpatialEnvelope : IRSpatial, IRTransformable<IRSpatialEnvelope>, IREnvelope,
                                         IEquatable<IRSpatialEnvelope>
    {
        new IRSpatialCoordinate Min { get; }
        new IRSpatialCoordinate Max { get; }
        new IRSpatialCoordinate Center { get; }
         
        void Extend(IRSpatialCoordinate coordinate);
        void Extend(IRSpatialEnvelope envelope);
         
        bool Overlaps(IRSpatialCoordinate coordinate);
        bool Overlaps(IRSpatialEnvelope envelope);
         
        bool Contains(IRSpatialCoordinate coordinate);
        bool Contains(IRSpatialEnvelope envelope);
         
        IRSpatialEnvelope Intersection(IRSpatialEnvelope envelope);
        IRSpatialEnvelope Union(IRSpatialEnvelope envelope);
         
        new IRSpatialEnvelope Clone();
    }
}
