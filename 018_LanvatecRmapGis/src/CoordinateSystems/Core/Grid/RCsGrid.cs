/*
 * Divides a rectangular envelope into equal cells and maps between coordinates, cell envelopes and
 * caller-facing cell indices. Internally, a true cell counts columns from the left edge and rows
 * from the bottom edge. Callers see cells relative to a chosen origin cell, with each axis
 * optionally reversed. Each change of dimensions or axis orientation calls setOriginCell, which
 * re-applies the stored origin choice so the origin cell keeps its meaning as the grid changes.
 * Lookups outside the grid return null.
 */
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Grid {
	public class RCsGrid {
		private REnvelope envelope;
		private double cellWidth;
		private double cellHeight;
		private long numRows;
		private long numCols;
		public const int ORIGIN_CELL_POSITION_CENTER = 1;
		public const int ORIGIN_CELL_POSITION_LOWER_LEFT = 2;
		public const int ORIGIN_CELL_POSITION_UPPER_LEFT = 3;
		public const int ORIGIN_CELL_POSITION_LOWER_RIGHT = 4;
		public const int ORIGIN_CELL_POSITION_UPPER_RIGHT = 5;
		private const int ORIGIN_CELL_POSITION_AT_COORDINATE = 6;

		/// <summary>
		/// True-cell index that caller cell (0, 0) maps to.
		/// </summary>
		private RCsGridCell originCell = new RCsGridCell();

		private int originCellPosition;
		private int xAxisOrientation = 1;
		private int yAxisOrientation = 1;

		private RCoordinate originCoordinate = new RCoordinate();

		/// <summary>
		/// The origin choice is stored before setGrid, so setGrid's call to setOriginCell
		/// recomputes it for the 10 by 10 grid.
		/// </summary>
		public RCsGrid() {
			envelope = new REnvelope();
			setOriginCellAt(ORIGIN_CELL_POSITION_LOWER_LEFT);
			setGrid(envelope, 10, 10);
		}

		public virtual REnvelope Envelope => envelope;

	    public virtual double CellWidth => cellWidth;

	    public virtual double CellHeight => cellHeight;

	    public virtual long NumRows => numRows;

	    public virtual long NumCols => numCols;

	    /// <summary>
	    /// Builds the envelope rightward and downward from the upper-left corner. Example: corner
	    /// (0, 100), cells 10 wide and 5 high, 4 columns and 3 rows give a lower right of (40, 85).
	    /// </summary>
	    public virtual void setGrid(double cellWidth, double cellHeight, long numCols, long numRows, RCoordinate upperLeft) {
			this.cellWidth = cellWidth;
			this.cellHeight = cellHeight;
			this.numCols = numCols;
			this.numRows = numRows;
			envelope = new REnvelope();
			envelope.upperLeft.x = upperLeft.x;
			envelope.upperLeft.y = upperLeft.y;
			envelope.lowerRight.x = upperLeft.x + cellWidth * numCols;
			envelope.lowerRight.y = upperLeft.y - cellHeight * numRows;

			setOriginCell();
		}

		public virtual void setGrid(REnvelope envelope, long numCols, long numRows) {
			this.envelope = envelope;
			this.numCols = numCols;
			this.numRows = numRows;

			cellWidth = envelope.Width / numCols;
			cellHeight = envelope.Height / numRows;

			setOriginCell();
		}

		/// <summary>
		/// Only the sign of each argument is kept: negative becomes -1, while zero or positive
		/// becomes 1.
		/// </summary>
		public virtual void setGridAxisOrientation(int xAxisOrientation, int yAxisOrientation) {

			if (xAxisOrientation < 0) {
				this.xAxisOrientation = -1;
			} else {
				this.xAxisOrientation = 1;
			}

			if (yAxisOrientation < 0) {
				this.yAxisOrientation = -1;
			} else {
				this.yAxisOrientation = 1;
			}

			setOriginCell();

		}

		public virtual void setOriginCellAt(RCoordinate origin) {

			originCellPosition = ORIGIN_CELL_POSITION_AT_COORDINATE;
			originCoordinate = origin;

			// The long cast truncates toward zero, so a coordinate less than one cell outside the
			// left or lower edge still gets index 0.
			originCell.x = (long) (numCols * (origin.x - envelope.upperLeft.x) / envelope.Width);
			originCell.y = (long) (numRows * (origin.y - envelope.lowerRight.y) / envelope.Height);

			// With a reversed axis, caller index 0 becomes the true cell just before the one
			// containing the coordinate, so reversed counting starts on the other side of it.
			if (xAxisOrientation < 0) {
				originCell.x--;
			}
			if (yAxisOrientation < 0) {
				originCell.y--;
			}
		}

		/// <summary>
		/// Positions not listed leave the origin and the stored position unchanged. The center uses
		/// integer division, so 10 columns give column 5 and 9 columns give column 4.
		/// </summary>
		public virtual void setOriginCellAt(int originCellPos) {

			switch (originCellPos) {
				case ORIGIN_CELL_POSITION_CENTER:
					originCellPosition = ORIGIN_CELL_POSITION_CENTER;
					originCell.x = numCols / 2;
					originCell.y = numRows / 2;
					break;
				case ORIGIN_CELL_POSITION_LOWER_LEFT:
					originCellPosition = ORIGIN_CELL_POSITION_LOWER_LEFT;
					originCell.x = 0;
					originCell.y = 0;
					break;
				case ORIGIN_CELL_POSITION_UPPER_LEFT:
					originCellPosition = ORIGIN_CELL_POSITION_UPPER_LEFT;
					originCell.x = 0;
					originCell.y = numRows - 1;
					break;
				case ORIGIN_CELL_POSITION_LOWER_RIGHT:
					originCellPosition = ORIGIN_CELL_POSITION_LOWER_RIGHT;
					originCell.x = numCols - 1;
					originCell.y = 0;
					break;
				case ORIGIN_CELL_POSITION_UPPER_RIGHT:
					originCellPosition = ORIGIN_CELL_POSITION_UPPER_RIGHT;
					originCell.x = numCols - 1;
					originCell.y = numRows - 1;
					break;
			}
		}

		public virtual REnvelope getCellEnvelope(RCsGridCell cell) {

			RCsGridCell trueCell = shiftToTrueCellOrigin(cell);
			if (!isValidCell(trueCell)) {
				return null;
			}

			// Example for the grid above with true cell (1, 2): left x 10, bottom y 95, right x 20
			// and top y 100.
			RCoordinate upperLeft = new() {
				x = envelope.upperLeft.x + (cellWidth * trueCell.x),
			};

			RCoordinate lowerRight = new() {
				y = envelope.lowerRight.y + (cellHeight * trueCell.y),
				x = upperLeft.x + cellWidth
			};
			upperLeft.y = lowerRight.y + cellHeight;

			return new REnvelope(upperLeft, lowerRight);

		}

		public virtual RCoordinate getCellCenter(RCsGridCell cell) {
			REnvelope env = getCellEnvelope(cell);

			if (env == null) {
				return null;
			}

			return new RCoordinate() {
				x = env.upperLeft.x + (env.Width / 2),
				y = env.lowerRight.y + (env.Height / 2)
			};
		}

		/// <summary>
		/// The coordinate is located as a true cell, checked against the grid, then converted to
		/// caller indices.
		/// </summary>
		public virtual RCsGridCell getCellAt(RCoordinate at) {

			RCsGridCell trueCell = _getCellAt(at);

			if (!isValidCell(trueCell)) {
				return null;
			}

			return shiftFromTrueCellOrigin(trueCell);
		}

		private RCsGridCell _getCellAt(RCoordinate at) {
			return new RCsGridCell() {
				x = (long) (numCols * (at.x - envelope.upperLeft.x) / envelope.Width),
				y = (long) (numRows * (at.y - envelope.lowerRight.y) / envelope.Height)
			};
		}

		public virtual RCsGridCells AllCells => getCells(envelope);

	    public virtual RCsGridCells getCells(REnvelope envelope) {

			if (!this.envelope.intersects(envelope)) {
				return null;
			}

			// The envelope's upper left gives the leftmost column and top row, and its lower right
			// gives the rightmost column and bottom row. Each corner is clamped on the sides where
			// a larger query envelope extends past the grid, before both become caller indices.
			RCsGridCell lowerLeftCell = _getCellAt(envelope.upperLeft);
			RCsGridCell upperRightCell = _getCellAt(envelope.lowerRight);

			if (lowerLeftCell.x < 0) {
				lowerLeftCell.x = 0;
			}
			if (upperRightCell.y < 0) {
				upperRightCell.y = 0;
			}
			if (upperRightCell.x >= numCols) {
				upperRightCell.x = numCols - 1;
			}
			if (lowerLeftCell.y >= numRows) {
				lowerLeftCell.y = numRows - 1;
			}

			lowerLeftCell = shiftFromTrueCellOrigin(lowerLeftCell);
			upperRightCell = shiftFromTrueCellOrigin(upperRightCell);

			return new RCsGridCells(lowerLeftCell, upperRightCell);
		}

		public virtual bool isCellAtLeftEdge(RCsGridCell cell) {
			return shiftToTrueCellOrigin(cell).x == 0;
		}

		public virtual bool isCellAtBottomEdge(RCsGridCell cell) {
			return shiftToTrueCellOrigin(cell).y == 0;
		}

		public virtual bool isCellAtRightEdge(RCsGridCell cell) {
			return shiftToTrueCellOrigin(cell).x == numCols - 1;
		}

		public virtual bool isCellAtTopEdge(RCsGridCell cell) {
			return shiftToTrueCellOrigin(cell).y == numRows - 1;
		}

		/// <summary>
		/// Caller to true: true equals caller times orientation plus origin. Example with origin
		/// (5, 5) and a reversed y axis: caller (0, 2) becomes true (5, 3).
		/// </summary>
		private RCsGridCell shiftToTrueCellOrigin(RCsGridCell cell) {
			return new RCsGridCell(
				(cell.x * xAxisOrientation) + originCell.x,
				(cell.y * yAxisOrientation) + originCell.y
			);
		}

		/// <summary>
		/// Exact inverse of shiftToTrueCellOrigin, since orientations are only 1 or -1.
		/// </summary>
		private RCsGridCell shiftFromTrueCellOrigin(RCsGridCell cell) {
			return new RCsGridCell(
				(cell.x - originCell.x) * xAxisOrientation,
				(cell.y - originCell.y) * yAxisOrientation
			);
		}

		private bool isValidCell(RCsGridCell cell) {
			return cell.x >= 0 && cell.x < numCols && cell.y >= 0 && cell.y < numRows;
		}

		/// <summary>
		/// A position value matching no case leaves the origin cell as it is.
		/// </summary>
		private void setOriginCell() {
			switch (originCellPosition) {
				case ORIGIN_CELL_POSITION_CENTER:
					setOriginCellAt(ORIGIN_CELL_POSITION_CENTER);
					break;
				case ORIGIN_CELL_POSITION_LOWER_LEFT:
					setOriginCellAt(ORIGIN_CELL_POSITION_LOWER_LEFT);
					break;
				case ORIGIN_CELL_POSITION_UPPER_LEFT:
					setOriginCellAt(ORIGIN_CELL_POSITION_UPPER_LEFT);
					break;
				case ORIGIN_CELL_POSITION_LOWER_RIGHT:
					setOriginCellAt(ORIGIN_CELL_POSITION_LOWER_RIGHT);
					break;
				case ORIGIN_CELL_POSITION_UPPER_RIGHT:
					setOriginCellAt(ORIGIN_CELL_POSITION_UPPER_RIGHT);
					break;
				case ORIGIN_CELL_POSITION_AT_COORDINATE:
					setOriginCellAt(originCoordinate);
					break;
			}
		}
	}

}
