/*
 * Holds a polygon as an outer ring plus hole rings and checks at construction that the Z and M
 * flags fit the outer ring's coordinate dimension. The shorter constructors derive the flags from
 * that dimension and default to no holes and no envelope. Without a supplied envelope, one is
 * computed from the outer ring on first request and cached.
 */
using Lanvatec.Rmap.Gis.Coordinates;
using System;
using System.Linq;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public class RPolygon : RGeometry, IRPolygon
    {
        private IRCoordinateSequence _outerRing;
        private IRCoordinateSequence[] _innerRings;
        private IREnvelope _envelope;
        private bool _hasZ;
        private bool _hasM;

        public RPolygon(IRCoordinateSequence outerRing, IRCoordinateSequence[] innerRings, IREnvelope envelope, bool hasZ, bool hasM)
        {
            _outerRing = outerRing;
            _innerRings = innerRings;
            _envelope = envelope;

            _hasZ = hasZ;
            _hasM = hasM;

            // Accepted combinations: no flags requires dimension 2 or less, either flag requires
            // at least 3, and both require at least 4. Dimension 4 with only hasZ set also passes.
            // Only the outer ring's dimension is checked, never the holes.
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
        /// Dimension 3 is read as XYZ, so hasZ is set and hasM is not. Dimension 4 sets both, and 2
        /// or less sets neither.
        /// </summary>
        public RPolygon(IRCoordinateSequence outerRing, IRCoordinateSequence[] innerRings, IREnvelope envelope): this(outerRing, innerRings, envelope, outerRing.CoordinateDimension > 2, outerRing.CoordinateDimension > 3)
        {
        }

        public RPolygon(IRCoordinateSequence outerRing, IRCoordinateSequence[] innerRings) : this(outerRing, innerRings, null)
        {
        }

        public RPolygon(IRCoordinateSequence outerRing, IREnvelope envelope) : this(outerRing, RCoordinateSequence.EmptyArray, envelope)
        {
        }

        public RPolygon(IRCoordinateSequence outerRing) : this(outerRing, RCoordinateSequence.EmptyArray, null)
        {
        }

        public static IRPolygon Empty = new RPolygon(RCoordinateSequence.Empty);

        public override RGeometryDimension Dimension
        {
            get { return RGeometryDimension.Surface; }
        }

        public override int CoordinateDimension
        {
            get { return _outerRing.CoordinateDimension; }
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
        ///  Gets the outer ring.
        /// </summary>
        public IRCoordinateSequence OuterRing
        {
            get { return _outerRing; }
        }

        /// <summary>
        /// Holes in polygon
        /// </summary>
        public IRCoordinateSequence[] InnerRings
        {
            get { return _innerRings; }
        }

        public override IREnvelope GetEnvelope()
        {
            if (_envelope == null)
            {
                // Built from the outer ring alone. A supplied envelope is returned as given,
                // without checking.
                _envelope = _outerRing.GetEnvelope();
            }

            return _envelope;
        }

        /// <summary>
        /// Only the outer ring decides emptiness.
        /// </summary>
        public override bool IsEmpty => _outerRing.Count == 0;

        /// <summary>
        /// Counts outer and hole points together. An outer ring of 5 points and two holes of 4
        /// points give 13.
        /// </summary>
        public override int CoordinatesCount => _outerRing.Count + _innerRings.Sum(x => x.Count);
    }
}
