namespace Lanvatec.AppXam.Map.DTO
{
    // A gesture on the map; a hiding gesture (move, long tap) breaks a fixed camera.
    public class RMapUserAction
    {
        public enum Types { None, Tap, LongTap }

        public bool BreaksFixedCamera { get; private set; }

        public static RMapUserAction Create(Types type, bool hide = false)
        {
            return new RMapUserAction { BreaksFixedCamera = hide };
        }
    }
}
