/*
 * Stores a sequence of coordinates as one flat ordinate array, with a stride equal to the
 * coordinate dimension. The indexer returns a live view bound to the sequence and an index, so
 * reading or writing through it touches the shared array, while the view's Ordinates and Clone
 * return copies. Close may replace the array, and views still see the new one because they hold
 * the sequence, not the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanvatec.Rmap.Gis.Coordinates {
    public class RCoordinateSequence : IRCoordinateSequence, IEnumerable<IRCoordinate>, IREnveloped {
        private double[] _ordinates;
        private int _coordinateDimension;

        public RCoordinateSequence(double[] ordinates, int coordinateDimension) {
            _ordinates = ordinates;
            _coordinateDimension = coordinateDimension;
        }

        public static IRCoordinateSequence FromCoordinates(params IRCoordinate[] coordinate) {
            return FromCoordinates(coordinate.AsEnumerable());
        }
        /// <summary>
        /// The dimension is taken from the first coordinate and all ordinates are concatenated in
        /// order, so every coordinate is expected to share that dimension. An empty input returns
        /// the shared Empty instance.
        /// </summary>
        public static IRCoordinateSequence FromCoordinates(IEnumerable<IRCoordinate> coordinates) {
            if (coordinates.Count() == 0)
                return Empty;

            return new RCoordinateSequence(coordinates.Aggregate(new List<double>(), (list,x) => {
                list.AddRange(x.Ordinates);
                return list;
            }).ToArray(), coordinates.First().CoordinateDimension);
        }

        public IRCoordinateSequence Clone() {
            return new RCoordinateSequence(_ordinates.Clone() as double[], _coordinateDimension);
        }

        /// <summary>
        /// Appends a copy of the first coordinate when the last one differs, producing a new array.
        /// An empty sequence is left as is.
        /// </summary>
        public void Close() {
            if (this.Count() > 0 && !IsClosed) {
                var firstPoint = this[0];
                _ordinates = _ordinates.Concat(firstPoint.Ordinates).ToArray();
            }
        }

        public int CoordinateDimension => _coordinateDimension;

        /// <summary>
        /// Example: 6 ordinates with dimension 2 give 3 coordinates. The dimension-0 Empty sequence
        /// gives 0 instead of dividing by zero.
        /// </summary>
        public int Count => _coordinateDimension == 0 ? 0 : _ordinates.Length / _coordinateDimension;

        public IRCoordinate this[int index] => new CoordinateSequenceCoordinate(this,index);

        public double GetOrdinate(int index, int ordinate) {
            // Example: dimension 3, index 2 and ordinate 1 read array position 7.
            return _ordinates[index * _coordinateDimension + ordinate];
        }

        private void SetOrdinate(int index, int ordinate, double value) {
            _ordinates[index*_coordinateDimension + ordinate] = value;
        }

        public IRCoordinate First => this[0];
        public IRCoordinate Last => this[Count-1];
        public bool IsEmpty => _ordinates.Length == 0;

        public bool IsClosed => First.Equals(Last);

        /// <summary>
        /// Both bounds start from the first coordinate and widen per ordinate across every
        /// coordinate.
        /// </summary>
        public IREnvelope GetEnvelope() {
            var min = (double[])First.Ordinates.ToArray().Clone();
            var max = (double[])First.Ordinates.ToArray().Clone();
            for (int i = 0; i < Count; i++) {
                for (int j = 0; j < _coordinateDimension; j++) {
                    min[j] = Math.Min(min[j], this[i][j]);
                    max[j] = Math.Max(max[j], this[i][j]);
                }
            }

            return new REnvelope(new RCoordinate(min), new RCoordinate(max));
        }

        public IEnumerator<IRCoordinate> GetEnumerator() {
            for (int i = 0; i < Count; i++) {
                yield return this[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public static IRCoordinateSequence Empty = new RCoordinateSequence(new double[0], 0);
        public static IRCoordinateSequence[] EmptyArray = new IRCoordinateSequence[0];
        private class CoordinateSequenceCoordinate : IRCoordinate {
            RCoordinateSequence _coordinateSequence;
            int _index;

            public CoordinateSequenceCoordinate(RCoordinateSequence coordinateSequence, int index) {
                _coordinateSequence = coordinateSequence;
                _index = index;
            }
            public int CoordinateDimension => _coordinateSequence.CoordinateDimension;
            public double[] Ordinates {
                get {
                    var ret = new double[CoordinateDimension];
                    // Copies this coordinate's slice, which starts at index times dimension.
                    Array.Copy(_coordinateSequence._ordinates, _index * CoordinateDimension , ret, 0, CoordinateDimension);
                    return ret;
                }
            }
            public double this[int ordinate] {
                get => _coordinateSequence.GetOrdinate(_index, ordinate);
                set => _coordinateSequence.SetOrdinate(_index, ordinate, value);
            }

            public IRCoordinate Clone() {
                return new RCoordinate(this.Ordinates);
            }

            /// <summary>
            /// Compares only this view's dimension of ordinates with the != operator, so a NaN
            /// ordinate never matches, unlike RCoordinate.Equals.
            /// </summary>
            public bool Equals(IRCoordinate other) {
                if (other == this) {
                    return true;
                }
                if (other == null) {
                    return false;
                }

                for (int i = 0; i < CoordinateDimension; i++) {
                    if (this[i] != other[i]) {
                        return false;
                    }
                }

                return true;
            }

            object ICloneable.Clone() {
                return Clone();
            }
        }
    }
}
