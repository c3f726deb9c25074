/*
 * Interfaces that attach a coordinate system to coordinates: IRSpatial exposes the system,
 * IRTransformable returns a T for another coordinate system, IRSpatialCoordinate joins both with
 * IRCoordinate, and IRSpatialEnveloped returns a spatial envelope.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Spatials
{
    public interface IRSpatial
    {
        CoordinateSystems.IRCoordinateSystem CoordinateSystem { get; } 
    }
    
    public interface IRSpatialCoordinate : IRCoordinate, IRSpatial, IRTransformable<IRSpatialCoordinate>,
                                           IEquatable<IRSpatialCoordinate>
    {
        new IRSpatialCoordinate Clone();
    }

    public interface IRSpatialEnveloped
    {
        IRSpatialEnvelope GetEnvelope();
    }

    public interface IRTransformable<out T>
    {
        T Transform(CoordinateSystems.IRCoordinateSystem coordinateSystem);
    }
}
