/*
 * Contract for a coordinate system: Transform maps a coordinate or a whole sequence into a target
 * system, TrueMetersPerUnit and DistanceInMeters give metric measures at or between coordinates,
 * and Properties exposes its RCoordinateSystemProperties.
 */
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    public interface IRCoordinateSystem
    {
        IRCoordinate Transform(IRCoordinateSystem targetCs, IRCoordinate source);
        IRCoordinateSequence Transform(IRCoordinateSystem targetCs, IRCoordinateSequence source);
        
        double TrueMetersPerUnit(IRCoordinate coordinate, IRCoordinate resultVector = null);
        double DistanceInMeters(IRCoordinate fromCoordinate, IRCoordinate toCoordinate);
        bool Equals(IRCoordinateSystem other);
        bool EqualsOrUnknown(IRCoordinateSystem other);
        RCoordinateSystemProperties Properties { get; }
    }
}
