/*
 * Axis-aligned rectangle stored as two mutable corners, with upperLeft holding the smaller x and
 * the larger y, so height is upperLeft.y minus lowerRight.y. Width, height and center are
 * recomputed from the corners on every read. union, intersection and enlarge change this envelope
 * in place, while copy and transform return a new one. intersects tests overlap on x and then on
 * y, using the order-independent isBetween helper.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class REnvelope
    {
        /// <summary>
        /// The two-corner constructor stores the caller's objects, so later in-place changes also
        /// reach those coordinates.
        /// </summary>
        public RCoordinate upperLeft;
        public RCoordinate lowerRight;

        public REnvelope()
        {
            upperLeft = new RCoordinate();
            lowerRight = new RCoordinate();
        }

        public REnvelope(RCoordinate upperLeft, RCoordinate lowerRight)
        {
            this.upperLeft = upperLeft;
            this.lowerRight = lowerRight;
        }

        public REnvelope(double upperLeftX, double upperLeftY, double lowerRightX, double lowerRightY)
        {
            this.upperLeft = new RCoordinate(upperLeftX, upperLeftY);
            this.lowerRight = new RCoordinate(lowerRightX, lowerRightY);
        }

        public virtual double Width
        {
            get
            {
                return lowerRight.x - upperLeft.x;
            }
        }


        public virtual double Height
        {
            get
            {
                return upperLeft.y - lowerRight.y;
            }
        }

        public virtual RCoordinate Center
        {
            get
            {
                return new RCoordinate()
                {
                    x = upperLeft.x + Width / 2,
                    y = lowerRight.y + Height / 2
                };
            }
        }




        /// <summary>
        /// Grows to cover both boxes; for example, (0,10)-(10,0) with (5,15)-(15,5) becomes
        /// (0,15)-(15,0). A null argument leaves the envelope unchanged.
        /// </summary>
        public virtual void union(REnvelope other)
        {
            if (other == null)
            {
                return;
            }

            upperLeft.x = Math.Min(other.upperLeft.x, upperLeft.x);
            upperLeft.y = Math.Max(other.upperLeft.y, upperLeft.y);
            lowerRight.x = Math.Max(other.lowerRight.x, lowerRight.x);
            lowerRight.y = Math.Min(other.lowerRight.y, lowerRight.y);
        }

        /// <summary>
        /// A null or non-overlapping argument leaves the envelope unchanged; the pair above gives
        /// (5,10)-(10,5).
        /// </summary>
        public virtual void intersection(REnvelope other)
        {
            if (other == null || !(this.intersects(other)))
            {
                return;
            }

            upperLeft.x = Math.Max(other.upperLeft.x, upperLeft.x);
            upperLeft.y = Math.Min(other.upperLeft.y, upperLeft.y);
            lowerRight.x = Math.Min(other.lowerRight.x, lowerRight.x);
            lowerRight.y = Math.Max(other.lowerRight.y, lowerRight.y);
        }

        /// <summary>
        /// Scales width and height about the fixed center; factor 2 turns (0,10)-(10,0) into
        /// (-5,15)-(15,-5), and a factor below 1 shrinks the box.
        /// </summary>
        public virtual void enlarge(double enlargementFactor)
        {
            RCoordinate c = this.Center;
            double halfWidthNew = 0.5 * this.Width * enlargementFactor;
            double halfHeightNew = 0.5 * this.Height * enlargementFactor;
            upperLeft.x = c.x - halfWidthNew;
            lowerRight.x = c.x + halfWidthNew;
            upperLeft.y = c.y + halfHeightNew;
            lowerRight.y = c.y - halfHeightNew;
        }

        /// <summary>
        /// Points on the edges count as inside.
        /// </summary>
        public virtual bool contains(RCoordinate point)
        {
            return point.x <= lowerRight.x && point.x >= upperLeft.x && point.y >= lowerRight.y && point.y <= upperLeft.y;
        }

        /// <summary>
        /// Checking the two stored corners is enough for boxes that keep the corner order above.
        /// </summary>
        public virtual bool contains(REnvelope envelope)
        {
            return this.contains(envelope.upperLeft) && this.contains(envelope.lowerRight);
        }

        /// <summary>
        /// X overlap is tested both ways, so a box that wholly contains the other is still caught.
        /// For example, with this (0,10)-(10,0) and other (2,8)-(8,2), neither of this box's x
        /// values lies in 2..8, but 2 lies in 0..10.
        /// </summary>
        public virtual bool intersects(REnvelope envelope)
        {
            bool xFlag = false;
            if (!xFlag && this.isBetween(upperLeft.x, envelope.upperLeft.x,
                    envelope.lowerRight.x)
            || isBetween(lowerRight.x, envelope.upperLeft.x,
                    envelope.lowerRight.x))
            {
                xFlag = true;
            }
            else if (!xFlag && this.isBetween(envelope.upperLeft.x,
                    upperLeft.x, lowerRight.x)
                    || isBetween(envelope.lowerRight.x, upperLeft.x,
                            lowerRight.x))
            {
                xFlag = true;
            }

            if (xFlag)
            {
                bool yFlag = false;
                if (!yFlag && this.isBetween(lowerRight.y,
                        envelope.lowerRight.y, envelope.upperLeft.y)
                        || isBetween(upperLeft.y, envelope.lowerRight.y,
                                envelope.upperLeft.y))
                {
                    yFlag = true;
                }
                else if (!yFlag && this.isBetween(envelope.lowerRight.y,
                        lowerRight.y, upperLeft.y)
                        || isBetween(envelope.upperLeft.y, lowerRight.y,
                                upperLeft.y))
                {
                    yFlag = true;
                }
                if (yFlag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the two stored corners are transformed, and the results are written into the copy
        /// so this envelope is left as it was.
        /// </summary>
        public virtual REnvelope transform(RCoordinateSystem sourceCs, RCoordinateSystem targetCs)
        {
            REnvelope result = this.copy();
            targetCs.transformFrom(sourceCs, upperLeft, result.upperLeft);
            targetCs.transformFrom(sourceCs, lowerRight, result.lowerRight);
            return result;
        }

        /// <summary>
        /// The nested initializers assign into the fresh RCoordinate objects made by the
        /// parameterless constructor, so the copy shares no corner with this envelope; only x and y
        /// are copied.
        /// </summary>
        public virtual REnvelope copy()
        {
            return new REnvelope()
            {
                upperLeft =
                {
                    x = upperLeft.x,
                    y = upperLeft.y
                },
                lowerRight =
                {
                    x = lowerRight.x,
                    y = lowerRight.y
                }
            };
        }

        /// <summary>
        /// True when p lies in the closed range between t1 and t2, taken in either order.
        /// </summary>
        private bool isBetween(double p, double t1, double t2)
        {
            return p >= t1 && p <= t2 || p >= t2 && p <= t1;
        }
    }
}
