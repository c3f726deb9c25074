// Screen size and orientation passed on an orientation change.
namespace Lanvatec.AppXam.Core.Classes
{
    public class ScreenData
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public ScreenOrientationMode Orientation { get; set; }
    }
}
