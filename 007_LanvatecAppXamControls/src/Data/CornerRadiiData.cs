/*
 * Holds four corner radii as plain mutable values, in the clockwise order top-left, top-right,
 * bottom-right, bottom-left, which is also the constructor's parameter order.
 */
namespace Lanvatec.AppXam.Controls.Data
{
    public class CornerRadiiData
    {
        public double TopLeft { get; set; }

        public double TopRight { get; set; }

        public double BottomRight { get; set; }

        public double BottomLeft { get; set; }

        public CornerRadiiData(double topLeft, double topRight, double bottomRight, double bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }
    }
}
