/*
 * Represents a system with no definition. Transforms return their input unchanged, every unit
 * counts as one meter, and every other unknown instance is treated as equal. EqualsOrUnknown
 * always returns true, so an unknown system is accepted alongside any other system.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    public class RUnknownCoordinateSystem : IRCoordinateSystem
    {
        private RCoordinateSystemProperties _properties;

        public RUnknownCoordinateSystem()
        {
            // The code UNKNOWN here is the same text the factory maps back to the shared unknown
            // system.
            _properties = new RCoordinateSystemProperties()
            {
                CrsCode = "UNKNOWN",
                ToMetersConversionFactor = 1,
                XAxisAbbreviation = "x",
                YAxisAbbreviation = "y",
                ValidArea = REnvelope.All2d
            };
        }

        public IRCoordinate Transform(IRCoordinateSystem targetCs, IRCoordinate source)
        {
            // Returns the same instance, not a copy, so later changes by the caller also change
            // the source.
            return source;
        }

        public IRCoordinateSequence Transform(IRCoordinateSystem targetCs, IRCoordinateSequence source)
        {
            return source;
        }

        public double TrueMetersPerUnit(IRCoordinate coordinate, IRCoordinate resultVector = null)
        {
            if (resultVector != null)
            {
                resultVector[0] = 1;
                resultVector[1] = 1;
            }
            return 1;
        }

        public bool Equals(IRCoordinateSystem other)
        {
            if (this == other)
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // check if it's a RUnknownCoordinateSystem:
            if (other is RUnknownCoordinateSystem)
            {
                return true;
            }

            return false;
        }

        public double DistanceInMeters(IRCoordinate fromCoordinate, IRCoordinate toCoordinate)
        {
            throw new NotImplementedException();
        }

        public bool EqualsOrUnknown(IRCoordinateSystem other)
        {
            return true;
        }

        public RCoordinateSystemProperties Properties => _properties;
    }
}
