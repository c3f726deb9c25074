/*
 * Mutable column and row index pair for a grid cell.
 */
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Grid {
	public class RCsGridCell {
		public long x;
		public long y;

		public RCsGridCell() {}

		public RCsGridCell(long x, long y) {
			this.x = x;
			this.y = y;
		}
	}
}
