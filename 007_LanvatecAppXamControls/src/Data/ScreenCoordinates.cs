namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// A touch point in screen coordinates.
    /// </summary>
    public class ScreenCoordinates
    {
        public double X { get; }
        public double Y { get; }

        public ScreenCoordinates(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
