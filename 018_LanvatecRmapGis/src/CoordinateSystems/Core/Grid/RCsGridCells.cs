/*
 * Describes a block of grid cells by two corner cells and walks it row by row. The constructor
 * derives a step direction for each axis from the corners. getNextCell uses those steps, starting
 * from null and ending with null.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Grid {
	public class RCsGridCells {
		private int xAxisOrientation = 1;
		private int yAxisOrientation = 1;

		public RCsGridCell upperLeftCell;
		public RCsGridCell lowerRightCell;

		private RCsGridCells() {}

		public RCsGridCells(RCsGridCell upperLeftCell, RCsGridCell lowerRightCell) {
			this.upperLeftCell = upperLeftCell;
			this.lowerRightCell = lowerRightCell;

			if (upperLeftCell.x > lowerRightCell.x) {
				xAxisOrientation = -1;
			}

			if (upperLeftCell.y < lowerRightCell.y) {
				yAxisOrientation = -1;
			}
		}

		/// <summary>
		/// Example: corners (0, 2) and (2, 0) give 3 times 3, or 9 cells.
		/// </summary>
		public virtual long Length => (Math.Abs(lowerRightCell.x - upperLeftCell.x) + 1) * (Math.Abs(upperLeftCell.y - lowerRightCell.y) + 1);

	    /// <summary>
	    /// Starts at the upper-left column in the lower-right row and steps along x to the
	    /// lower-right column, then moves one row toward the upper-left row. For corners (0, 2) and
	    /// (2, 0) this gives (0, 0), (1, 0), (2, 0), (0, 1) and so on to (2, 2), then null. A cell
	    /// outside the block also gives null.
	    /// </summary>
	    public virtual RCsGridCell getNextCell(RCsGridCell prevCell) {
			if (prevCell == null) {
				return new RCsGridCell(upperLeftCell.x, lowerRightCell.y);
			}

			if (prevCell.y == upperLeftCell.y && prevCell.x == lowerRightCell.x) {
				return null;
			}

			if (yAxisOrientation > 0) {
				if (prevCell.y < lowerRightCell.y || prevCell.y > upperLeftCell.y) {
					return null;
				}
			} else {
				if (prevCell.y < upperLeftCell.y || prevCell.y > lowerRightCell.y) {
					return null;
				}
			}
			if (xAxisOrientation > 0) {
				if (prevCell.x < upperLeftCell.x || prevCell.x > lowerRightCell.x) {
					return null;
				}
			} else {
				if (prevCell.x < lowerRightCell.x || prevCell.x > upperLeftCell.x) {
					return null;
				}
			}

			RCsGridCell cell = new RCsGridCell();

			if (xAxisOrientation > 0) {
				if (prevCell.x == lowerRightCell.x) {
					cell.x = upperLeftCell.x;
					cell.y = prevCell.y + yAxisOrientation;
				} else {
					cell.x = prevCell.x + xAxisOrientation;
					cell.y = prevCell.y;
				}
			} else {
				if (prevCell.x == lowerRightCell.x) {
					cell.x = upperLeftCell.x;
					cell.y = prevCell.y + yAxisOrientation;
				} else {
					cell.x = prevCell.x + xAxisOrientation;
					cell.y = prevCell.y;
				}
			}

			return cell;
		}
	}
}
