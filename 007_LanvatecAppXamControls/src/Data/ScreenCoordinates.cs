// A touch point in screen coordinates.
namespace Lanvatec.AppXam.Controls.Data
{
    public class ScreenCoordinates
    {
        public double Y { get; }

        public ScreenCoordinates(double x, double y)
        {
            Y = y;
        }
    }
}
