/*
 * Holds a coordinate of any dimension as an array of ordinates, with equality, cloning, text form
 * and static helpers for per-ordinate minimum and maximum, distance and 2D rotation. Constructors
 * keep the array they are given rather than copying it, while Clone copies it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Lanvatec.Rmap.Gis.Coordinates;

public class RCoordinate: IRCoordinate, IEquatable<IRCoordinate> {
    private double[] _ordinates;

    public RCoordinate(double[] ordinates) {
        _ordinates = ordinates;
    }
    /// <summary>
    /// Takes whatever array the source's Ordinates returns. For another RCoordinate that is its own
    /// array, so writes through either coordinate's indexer show in both.
    /// </summary>
    public RCoordinate(IRCoordinate coordinate) {
        _ordinates = coordinate.Ordinates;
    }

    [Obsolete("Use RCoordinatesFactory.From2d")]
    public RCoordinate(double x, double y) : this(new[] { x, y }) {
    }

    public int CoordinateDimension => _ordinates.Length;

    public double this[int ordinate] {
        get => _ordinates[ordinate];
        set => _ordinates[ordinate] = value;
    }
    public double[] Ordinates => _ordinates;

    /// <summary>
    /// Compares ordinates with double.Equals, under which NaN equals NaN, so Empty equals itself by
    /// value.
    /// </summary>
    public bool Equals(IRCoordinate other) {
        if (other == this)
            return true;
        if (other == null)
            return false;
        if (other.CoordinateDimension != CoordinateDimension)
            return false;

        for (int i = 0; i < CoordinateDimension; i++) {
            if (!this[i].Equals(other[i])) {
                return false;
            }
        }

        return true;
    }

    public IRCoordinate Clone() {
        return new RCoordinate((double[])_ordinates.Clone());
    }
    object ICloneable.Clone() {
        return Clone();
    }

    /// <summary>
    /// Writes the ordinates in invariant culture separated by spaces, such as 1.5 2.
    /// </summary>
    public override string ToString() {
        return string.Join(" ",_ordinates.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray());
    }

    /// <summary>
    /// A one-dimensional coordinate whose only ordinate is NaN.
    /// </summary>
    public static IRCoordinate Empty = new RCoordinate(new[] {double.NaN});

    /// <summary>
    /// The result has the first coordinate's dimension, and the second must have at least as many
    /// ordinates.
    /// </summary>
    public static IRCoordinate Min(IRCoordinate first, IRCoordinate second) {
        var ords = new double[first.CoordinateDimension];
        for (int i = 0; i < first.CoordinateDimension; i++) {
            ords[i] = Math.Min(first[i], second[i]);
        }

        return new RCoordinate(ords);
    }

    public static IRCoordinate Max(IRCoordinate first, IRCoordinate second) {
        var ords = new double[first.CoordinateDimension];
        for (int i = 0; i < first.CoordinateDimension; i++) {
            ords[i] = Math.Max(first[i], second[i]);
        }

        return new RCoordinate(ords);
    }

    /// <summary>
    /// Euclidean distance over the first coordinate's dimensions. Example: (0, 0) and (3, 4) give
    /// 5.
    /// </summary>
    public static double Distance(IRCoordinate first, IRCoordinate second) {
        double dist = 0.0;
        double[] dif = new double[first.CoordinateDimension];

        for (int i = 0; i < dif.Length; i++) {
            dif[i] = first[i] - second[i];
        }
        for (int i = 0; i < dif.Length; i++) {
            dist += dif[i] * dif[i];
        }

        return Math.Sqrt(dist);
    }

    /// <summary>
    /// Rotates counterclockwise about rotationPoint using only the first two ordinates and returns
    /// a new 2D coordinate. Example: (1, 0) rotated by half pi about (0, 0) gives about (0, 1).
    /// </summary>
    public static IRCoordinate RotateCoordinate(IRCoordinate c, double angleInRadians, IRCoordinate rotationPoint) {
        double nx = Math.Cos(angleInRadians) * (c[0] - rotationPoint[0]) -
                    Math.Sin(angleInRadians) * (c[1] - rotationPoint[1]) + rotationPoint[0];
        double ny = Math.Sin(angleInRadians) * (c[0] - rotationPoint[0]) +
                    Math.Cos(angleInRadians) * (c[1] - rotationPoint[1]) + rotationPoint[1];

        return RCoordinatesFactory.From2d(nx,ny);
    }

}


public class RCoordinateException : Exception {
    public RCoordinateException() {
    }

    public RCoordinateException(string message) : base(message) {
    }

    public RCoordinateException(string message, Exception innerException) : base(message, innerException) {
    }
}
