namespace Lanvatec.AppXam.Core.Classes
{
    /// <summary>
    /// Screen size and orientation passed on an orientation change.
    /// </summary>
    public class ScreenData
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public ScreenOrientationMode Orientation { get; set; }
    }
}
