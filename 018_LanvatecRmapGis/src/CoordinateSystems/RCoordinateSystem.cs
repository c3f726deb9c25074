/*
 * Wraps a core coordinate system behind the public interface. It copies IRCoordinate values into
 * core coordinates, calls the core transform or measurement, and copies the results back.
 * Assigning CoreCs also fills the Properties that equality and ToString read, so CoreCs must be
 * set before any transform or measurement. The target of Transform must be an instance of this
 * class with a core attached.
 */
using System;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    public class RCoordinateSystem : IRCoordinateSystem
    {
        RCoordinateSystemProperties properties;
        Core.RCoordinateSystem coreCs;


        public RCoordinateSystem()
        {
            properties = new RCoordinateSystemProperties();
        }

        public RCoordinateSystemProperties Properties
        {
            get { return properties; }
        }

        public virtual IRCoordinate Transform(IRCoordinateSystem targetCs, IRCoordinate source)
        {
            // Here the unchanged source instance is returned, while the other path returns a
            // clone, so callers cannot rely on getting a separate object.
            if (targetCs is RUnknownCoordinateSystem || Equals(targetCs))
            {
                return source;
            }

            if (source.CoordinateDimension < 2)
            {
                throw new ArgumentException("Source");
            }

            // Cast to RCoordinateSystem
            var crsImpl =SuppotedCsFromInterface(targetCs);

            // Components beyond the first three keep their source values in the clone; only x, y
            // and, when present, z are overwritten below.
            var destCoordinate = source.Clone();
            var source1 = new Core.RCoordinate();
            var dest = new Core.RCoordinate();
            source1.x = source[0];
            source1.y = source[1];
            if (source.CoordinateDimension > 2)
            {
                source1.z = source[2];
            }
            else
            {
                // Two-dimensional input is transformed at height zero, and the resulting z is
                // discarded below.
                source1.z = 0;
            }

            try
            {
                // The target's core does the work and takes this system's core as the source, so
                // the point runs source to WGS84 to target.
                crsImpl.CoreCs.transformFrom(CoreCs, source1, dest);
            }
            catch (Core.RCsTransformException)
            {
                throw new RCoordinateSystemTransformationException();
            }
            destCoordinate[0] = dest.x;
            destCoordinate[1] = dest.y;
            if (source.CoordinateDimension > 2)
            {
                destCoordinate[2] = dest.z;
            }

            return destCoordinate;
        }

        private RCoordinateSystem SuppotedCsFromInterface(IRCoordinateSystem cs)
        {
            var crsImpl = cs as RCoordinateSystem;
            if (crsImpl == null || crsImpl.coreCs == null)
            {
                throw new NotImplementedException();
            }

            return crsImpl;
        }

        public virtual IRCoordinateSequence Transform(IRCoordinateSystem targetCs, IRCoordinateSequence source)
        {
            // Each coordinate is transformed separately. When the systems are equal, the new
            // sequence holds the original coordinate instances.
            var result = new System.Collections.Generic.List<IRCoordinate>(source.Count);

            foreach (var coordinate in source)
            {
                result.Add(Transform(targetCs, coordinate));
            }

            return RCoordinateSequence.FromCoordinates(result);
        }

        /// <summary>
        /// Length of 1 unit in meters
        /// </summary>
        /// <param name="coordinate">Coordinate</param>
        /// <returns>Length of unit in meters</returns>
        public virtual double TrueMetersPerUnit(IRCoordinate coordinate, IRCoordinate resultVector)
        {
            var resultx = CoreCs.measureUnitsInMeters(new Core.RCoordinate(coordinate[0], coordinate[1]));

            if (resultVector != null)
            {
                resultVector[0] = resultx.x;
                resultVector[1] = resultx.y;
            }
            // Returns the larger axis. For a degree-based system near 60 degrees latitude, x is
            // about 55,600 m and y about 111,000 m, so about 111,000 is returned.
            return Math.Max(resultx.x, resultx.y);
        }

        public virtual double DistanceInMeters(IRCoordinate fromCoordinate, IRCoordinate toCoordinate)
        {
            return CoreCs.calculateDistanceInMeters(new Core.RCoordinate(fromCoordinate[0], fromCoordinate[1]), new Core.RCoordinate(toCoordinate[0], toCoordinate[1]));
        }

        public virtual bool Equals(IRCoordinateSystem other)
        {
            if (this == other)
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Compares CRS codes ignoring case, whereas the core Equals may compare unique ids
            // instead.
            return properties.CrsCode.Equals(other.Properties.CrsCode, StringComparison.OrdinalIgnoreCase);
        }

        public virtual bool EqualsOrUnknown(IRCoordinateSystem other)
        {
            // Unknown is compared by reference to the factory's shared instance.
            return Equals(other) || this == RCoordinateSystemsFactory.Unknown || other == RCoordinateSystemsFactory.Unknown;
        }


        internal Core.RCoordinateSystem CoreCs
        {
            get { return coreCs; }
            set
            {
                coreCs = value;
                properties.CrsCode = coreCs.crsId.crsCode;
                properties.ToMetersConversionFactor = coreCs.units.conversionFactor;
                properties.UnitsAbbreviation = coreCs.units.abbreviation;
                properties.XAxisAbbreviation = coreCs.axisInfo.xAxisAbbreaviation;
                properties.YAxisAbbreviation = coreCs.axisInfo.yAxisAbbreaviation;
                REnvelope validAreaNew = null;
                // ValidArea is read here outside the try, so a core transform failure propagates
                // from the setter. Only failures while building the envelope are swallowed, and
                // they leave ValidArea null.
                if (coreCs.ValidArea != null)
                {
                    try
                    {
                        // Rebuilds the envelope from its center and size. Example: center (5, 50),
                        // width 10 and height 4 give corners (0, 48) and (10, 52).
                        validAreaNew = new REnvelope(RCoordinatesFactory.From2d(coreCs.ValidArea.Center.x - coreCs.ValidArea.Width / 2, coreCs.ValidArea.Center.y - coreCs.ValidArea.Height / 2,
                            coreCs.ValidArea.Center.x + coreCs.ValidArea.Width / 2, coreCs.ValidArea.Center.y + coreCs.ValidArea.Height / 2));
                    }
                    catch (Exception)
                    {
                    }
                }
                properties.ValidArea = validAreaNew;
            }
        }

        public override string ToString()
        {
            return Properties.CrsCode;
        }
    }
}
