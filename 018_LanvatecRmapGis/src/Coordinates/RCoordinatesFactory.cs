/*
 * Static shortcuts for building 2D coordinates, envelopes and coordinate sequences, plus an
 * extension that turns an envelope into a polygon.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Lanvatec.Rmap.Gis.Geometries;

namespace Lanvatec.Rmap.Gis.Coordinates {
    public static class RCoordinatesFactory {

        public static IRCoordinate From2d(double x, double y) {
            return new RCoordinate(new double[] { x, y });
        }

        public static IREnvelope From2d(double xMin, double yMin, double xMax, double yMax) {
            return new REnvelope(From2d(xMin,yMin), From2d(xMax,yMax));
        }

        public static IRCoordinateSequence From2d(double[] ordinates) {
            return new RCoordinateSequence(ordinates, 2);
        }

        /// <summary>
        /// Builds a closed five-point ring from the envelope's minimum and maximum corners: (xmin,
        /// ymin), (xmin, ymax), (xmax, ymax), (xmax, ymin), then the first point again. A null
        /// envelope throws ArgumentNullException.
        /// </summary>
        public static IRPolygon ToPolygon(this IREnvelope self) {
            if (self == null)
                throw new ArgumentNullException();

            return new RPolygon(new RCoordinateSequence(new[] {
                self.Min[0],self.Min[1],
                self.Min[0],self.Max[1],
                self.Max[0],self.Max[1],
                self.Max[0],self.Min[1],
                self.Min[0],self.Min[1],
            },2));
        }
    }
}
