/*
 * Holds a polyline as one coordinate sequence whose Z and M flags are checked against its
 * dimension at construction. Unless an envelope is supplied, it is taken from the sequence on
 * first request and then cached.
 */
using Lanvatec.Rmap.Gis.Coordinates;
using System;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public class RPolyline : RGeometry, IRPolyline
    {
        private IRCoordinateSequence _coordinates;
        private IREnvelope _envelope;

        private bool _hasZ;
        private bool _hasM;

        public RPolyline(IRCoordinateSequence coordinates,IREnvelope envelope, bool hasZ, bool hasM)
        {
            _coordinates = coordinates;
            _envelope = envelope;

            _hasZ = hasZ;
            _hasM = hasM;

            // No flags requires dimension 2 or less, either flag requires at least 3, and both
            // require at least 4. Dimension 4 with only hasZ set also passes.
            if (_hasZ && CoordinateDimension < 3)
            {
                throw new ArgumentException("HasZ");
            }

            if (_hasM && CoordinateDimension < 3)
            {
                throw new ArgumentException("HasM");
            }

            if (_hasZ && _hasM && CoordinateDimension < 4)
            {
                throw new ArgumentException("HasM & HasZ");
            }

            if (!_hasZ && !_hasM && CoordinateDimension > 2)
            {
                throw new ArgumentException("HasM & HasZ");
            }
        }

        /// <summary>
        /// The flags follow the dimension: 3 means XYZ and 4 means XYZM. Three-dimensional data
        /// carrying a measure instead of a height needs the explicit constructor.
        /// </summary>
        public RPolyline(IRCoordinateSequence coordinates, IREnvelope envelope): this(coordinates, envelope, coordinates.CoordinateDimension > 2, coordinates.CoordinateDimension > 3 )
        {
        }

        public RPolyline(IRCoordinateSequence coordinates) : this(coordinates, null)
        {
        }

        public static IRPolyline Empty = new RPolyline(RCoordinateSequence.Empty);

        public override RGeometryDimension Dimension
        {
            get { return RGeometryDimension.Curve; }
        }

        public override int CoordinateDimension
        {
            get { return _coordinates.CoordinateDimension; }
        }

        public override bool HasZ
        {
            get { return _hasZ; }
        }

        public override bool HasM
        {
            get { return _hasM; }
        }

        /// <summary>
        /// Line sequence
        /// </summary>
        public IRCoordinateSequence Coordinates
        {
            get { return _coordinates; }
        }

        public override IREnvelope GetEnvelope()
        {
            if (_envelope == null)
            {
                // A null envelope argument leads here, and the result is cached for later calls.
                _envelope = _coordinates.GetEnvelope();
            }

            return _envelope;
        }

        public override bool IsEmpty => _coordinates.Count == 0;

        /// <summary>
        /// Counts every point, so a closed line that repeats its start point counts that point
        /// twice.
        /// </summary>
        public override int CoordinatesCount => _coordinates.Count;
    }
}
