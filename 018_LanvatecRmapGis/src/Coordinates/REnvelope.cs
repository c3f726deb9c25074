/*
 * Axis-aligned bounding box in any number of dimensions, stored as a min corner and a max corner
 * coordinate. Static factories build boxes from text, from two or many coordinates, from many
 * envelopes, or from a centre and half-width, and the shared Empty, Empty3D and All2d instances
 * serve as fixed boxes. Extend changes the instance in place, while Intersection, Union and Clone
 * leave the receiver unchanged. Empty is recognised only by reference, so Overlaps, Intersection,
 * Union and Extend(IREnvelope) short-circuit only for that exact instance. All ordinate
 * comparisons cover just the dimensions both operands share.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Lanvatec.Rmap.Gis.Coordinates
{
    public class REnvelope : IREnvelope, IEquatable<IREnvelope>
    {
        /// <summary>
        /// Parses text of the form "minOrdinates, maxOrdinates", for example "1 2, 3 4" giving Min
        /// (1, 2) and Max (3, 4); corners are used in the given order without sorting, and anything
        /// after a second comma is ignored.
        /// </summary>
        public static IREnvelope FromString(string envelopeString)
        {
            string[] ordinates = envelopeString.Split(',');
            
            double[] min = ordinates[0].Trim().Split(' ').Select(x =>
                Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();
            double[] max = ordinates[1].Trim().Split(' ').Select(x =>
                Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();

            return new REnvelope(new RCoordinate(min), new RCoordinate(max));
        }

        /// <summary>
        /// Builds the box spanned by two coordinates, taking its corners from RCoordinate.Min and
        /// RCoordinate.Max of the pair.
        /// </summary>
        public static IREnvelope FromCoordinates(IRCoordinate first, IRCoordinate second)
        {
            return new REnvelope(RCoordinate.Min(first, second),
                                 RCoordinate.Max(first, second));
        }

        /// <summary>
        /// Bounding box of a non-empty array; for example (1, 5) and (3, 2) give Min (1, 2) and Max
        /// (3, 5).
        /// </summary>
        public static IREnvelope FromCoordinates(IRCoordinate[] coordinates)
        {
            if (coordinates == null)
            {
                throw new ArgumentNullException(nameof(coordinates), "Parameter can not be null");
            }

            if (coordinates.Count() == 0)
            {
                throw new ArgumentException("Parameter is na empty array!", nameof(coordinates));
            }
        
            // The dimension comes from the first coordinate alone, and every element is read at
            // that many ordinates.
            int coordDimension = coordinates[0].CoordinateDimension;
            double[] minCoordinate = new double[coordDimension];
            double[] maxCoordinate = new double[coordDimension];

            for (int i = 0; i < coordDimension; i++)
            {
                // Min and Max run immediately inside each iteration, so the lambdas capturing the
                // loop variable i always see the current ordinate.
                minCoordinate[i] = coordinates.Min(c => c[i]);
                maxCoordinate[i] = coordinates.Max(c => c[i]);
            }

            return new REnvelope(new RCoordinate(minCoordinate), new RCoordinate(maxCoordinate));
        }
    
        /// <summary>
        /// Works like the coordinate overload but over envelopes: each ordinate takes the smallest
        /// Min and the largest Max, so (0, 0)-(2, 2) and (1, -1)-(3, 1) give (0, -1)-(3, 2).
        /// </summary>
        public static IREnvelope FromEnvelopes(IREnvelope[] envelopes)
        {
            if (envelopes == null)
            {
                throw new ArgumentNullException(nameof(envelopes), "Parameter can not be null");
            }

            if (envelopes.Count() == 0)
            {
                throw new ArgumentException("Parameter is na empty array!", nameof(envelopes));
            }

            int coordDimension = envelopes[0].CoordinateDimension;
            double[] minCoordinate = new double[coordDimension];
            double[] maxCoordinate = new double[coordDimension];

            for (int i = 0; i < coordDimension; i++)
            {
                minCoordinate[i] = envelopes.Min(c => c.Min[i]);
                maxCoordinate[i] = envelopes.Max(c => c.Max[i]);
            }

            return new REnvelope(new RCoordinate(minCoordinate), new RCoordinate(maxCoordinate));
        }
    
        /// <summary>
        /// Box centred on the coordinate with half-width size on every axis: (10, 20) with size 5
        /// gives (5, 15)-(15, 25); a negative size leaves Min above Max.
        /// </summary>
        public static IREnvelope Create(IRCoordinate coordinate, double size)
        {
            int coordDimension = coordinate.CoordinateDimension;
            double[] minCoordinate = new double[coordDimension];
            double[] maxCoordinate = new double[coordDimension];

            for (int i = 0; i < coordDimension; i++)
            {
                minCoordinate[i] = coordinate[i] - size;
                maxCoordinate[i] = coordinate[i] + size;
            }
        
            return new REnvelope(new RCoordinate(minCoordinate), new RCoordinate(maxCoordinate));
        }
    
    
        /// <summary>
        /// Shared empty 2D box built from infinities; methods here recognise it only by reference,
        /// so an equal but separate instance is treated as an ordinary box.
        /// </summary>
        public static IREnvelope Empty = RCoordinatesFactory.From2d(
                                                                    double.PositiveInfinity,
                                                                    double.PositiveInfinity,
                                                                    double.NegativeInfinity,
                                                                    double.NegativeInfinity);
    
        /// <summary>
        /// Three-dimensional box with Min at positive and Max at negative infinity, so finite boxes
        /// fail the per-ordinate checks in Overlaps against it; being a separate instance, it gets
        /// none of Empty's short-circuits.
        /// </summary>
        public static IREnvelope Empty3D = new REnvelope(new RCoordinate(new []
                                                                         {
                                                                             double.PositiveInfinity,
                                                                             double.PositiveInfinity,
                                                                             double.PositiveInfinity
                                                                         }),
                                                         new RCoordinate(new []
                                                                         {
                                                                             double.NegativeInfinity,
                                                                             double.NegativeInfinity,
                                                                             double.NegativeInfinity
                                                                         }));
            
        /// <summary>
        /// Covers the entire finite 2D range from double.MinValue to double.MaxValue;
        /// NoIndexCollection enumerates by querying with it.
        /// </summary>
        public static IREnvelope All2d = RCoordinatesFactory.From2d(
                                                                    double.MinValue,
                                                                    double.MinValue,
                                                                    double.MaxValue,
                                                                    double.MaxValue);
    
    
        /// <summary>
        /// Stores the given corner objects as they are, with no copy and no check that min lies
        /// below max.
        /// </summary>
        public REnvelope(IRCoordinate min, IRCoordinate max)
        {
            _min = min;
            _max = max;
        }

        /// <summary>
        /// Takes the source's Min and Max objects; for a source REnvelope these are its own corner
        /// fields, so in-place changes such as Extend(double) show in both, while Clone gives
        /// independent corners.
        /// </summary>
        public REnvelope(IREnvelope envelope)
        {
            _min = envelope.Min;
            _max = envelope.Max;
        }
    
        [Obsolete("Use RCoordinatesFactory.From2d")]
        public REnvelope(double minX, double minY, double maxX, double maxY)
            : this(new RCoordinate(minX, minY), new RCoordinate(maxX, maxY))
        {
        }

        public int CoordinateDimension => _min.CoordinateDimension;

        public IRCoordinate Min => _min;
        public IRCoordinate Max => _max;
        /// <summary>
        /// Midpoint of each ordinate as a new coordinate: (0, 0)-(4, 2) gives (2, 1).
        /// </summary>
        public IRCoordinate Center
        {
            get
            {
                double[] center = new double[CoordinateDimension];
                for (int i = 0; i < center.Length; i++)
                {
                    center[i] = (_min[i] + _max[i]) / 2;
                }
                return new RCoordinate(center);
            }
        }
        
        /// <summary>
        /// Extent along one ordinate; it is not made absolute, so an inverted box gives a negative
        /// size.
        /// </summary>
        public double GetSize(int ordinate)
        {
            return _max[ordinate] - _min[ordinate];
        }
        public void Extend(IRCoordinate coordinate)
        {
            _min = RCoordinate.Min(_min, coordinate);
            _max = RCoordinate.Max(_max, coordinate);
        }

        /// <summary>
        /// Only the Empty instance itself is skipped; any other envelope is merged into the corners
        /// through RCoordinate.Min and RCoordinate.Max.
        /// </summary>
        public void Extend(IREnvelope envelope)
        {
            if (envelope == Empty)
            {
                return;
            }
            _min = RCoordinate.Min(_min, envelope.Min);
            _max = RCoordinate.Max(_max, envelope.Max);
        }

        /// <summary>
        /// Pushes every face outward by size, writing through the corner indexers, so a coordinate
        /// object shared with another envelope or caller changes too; a negative size shrinks the
        /// box.
        /// </summary>
        public void Extend(double size)
        {
            for (int i = 0; i < CoordinateDimension; i++)
            {
                _min[i] -= size;
                _max[i] += size;
            }
        }
        
        /// <summary>
        /// Inclusive test over shared dimensions: a 3D point is checked against a 2D box on its
        /// first two ordinates only, and boundary points count as overlapping.
        /// </summary>
        public bool Overlaps(IRCoordinate coordinate)
        {
            int dimension = Math.Min(coordinate.CoordinateDimension, CoordinateDimension);

            for (int i = 0; i < dimension; i++)
            {
                if (coordinate[i] > _max[i] || coordinate[i] < _min[i])
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Boxes overlap unless they are separated on some shared ordinate, so touching edges count
        /// as overlapping.
        /// </summary>
        public bool Overlaps(IREnvelope envelope)
        {
            if (envelope == Empty)
            {
                return false;
            }
        
            // When this is Empty the call is mirrored, and the other side's first check returns
            // false, so Empty overlaps nothing from either side.
            if (this == Empty)
            {
                return envelope.Overlaps(this);
            }
        
            int dimension = Math.Min(envelope.CoordinateDimension, CoordinateDimension);

            for (int i = 0; i < dimension; i++)
            {
                if (envelope.Min[i] > _max[i] || envelope.Max[i] < _min[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Strict test, unlike Overlaps: in (0, 0)-(10, 10) the point (0, 5) overlaps but is not
        /// contained.
        /// </summary>
        public bool Contains(IRCoordinate coordinate)
        {
            int dimension = Math.Min(coordinate.CoordinateDimension, CoordinateDimension);

            for (int i = 0; i < dimension; i++)
            {
                if (coordinate[i] >= _max[i] || coordinate[i] <= _min[i])
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Inclusive test over shared dimensions, so every box contains an equal box.
        /// </summary>
        public bool Contains(IREnvelope envelope)
        {
            int dimension = Math.Min(envelope.CoordinateDimension, CoordinateDimension);

            for (int i = 0; i < dimension; i++)
            {
                if (envelope.Min[i] < _min[i] || envelope.Max[i] > _max[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The overlap region is the larger of the two Min corners and the smaller of the two Max
        /// corners: (0, 0)-(4, 4) with (2, 1)-(6, 3) gives (2, 1)-(4, 3), and boxes that only touch
        /// give a zero-size box.
        /// </summary>
        public IREnvelope Intersection(IREnvelope envelope)
        {
            if (envelope == Empty)
            {
                return Empty;
            }
        
            // Mirroring makes Empty on this side reach the other envelope's first check and return
            // Empty.
            if (this == Empty)
            {
                return envelope.Intersection(this);
            }

            if (!Overlaps(envelope))
            {
                return Empty;
            }
        
            IRCoordinate min = RCoordinate.Max(Min, envelope.Min);
            IRCoordinate max = RCoordinate.Min(Max, envelope.Max);
        
            return new REnvelope(min, max);
        }

        /// <summary>
        /// Smallest box holding both; when one side is Empty, the other envelope object itself is
        /// returned rather than a copy, so a later Extend on the result changes that object.
        /// </summary>
        public IREnvelope Union(IREnvelope envelope)
        {
            if (envelope == Empty)
            {
                return this;
            }
        
            if (this == Empty)
            {
                return envelope;
            }
        
            IRCoordinate min = RCoordinate.Min(Min, envelope.Min);
            IRCoordinate max = RCoordinate.Max(Max, envelope.Max);
        
            return new REnvelope(min, max);
        }
        
        /// <summary>
        /// Equal when the two are the same instance or when both corners compare equal through
        /// IRCoordinate.Equals.
        /// </summary>
        public bool Equals(IREnvelope other)
        {
            if (other == this)
            {
                return true;
            }

            return Min.Equals(other.Min) && Max.Equals(other.Max);
        }

        /// <summary>
        /// True when both corners have the same dimension and Min does not exceed Max on any
        /// ordinate.
        /// </summary>
        private bool IsValid
        {
            get
            {
                if ((Min.CoordinateDimension != Max.CoordinateDimension))
                {
                    return false;
                }

                for (int i = 0; i < Min.CoordinateDimension; i++)
                {
                    if (Min[i] > Max[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Builds a new envelope from clones of both corners rather than sharing them as the copy
        /// constructor does.
        /// </summary>
        public IREnvelope Clone()
        {
            return new REnvelope(_min.Clone(), _max.Clone());
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        
        public override string ToString()
        {
            return Min + ", " + Max;
        }

        /// <summary>
        /// Corner coordinates, reassigned by Extend with a coordinate or envelope and changed in
        /// place by Extend(double).
        /// </summary>
        private IRCoordinate _min;
        private IRCoordinate _max;
    }
}
