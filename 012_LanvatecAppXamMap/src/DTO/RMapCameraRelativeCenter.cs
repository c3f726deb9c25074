/*
 * Describes a point in the map view as a fraction pair, with presets (0.5, 0.5) and (0.5, 0.85),
 * and a default of (0.5, 0.5).
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapCameraRelativeCenter
    {
        public double X { get; set; }
        public double Y { get; set; }

        /// <summary>
        /// Each access builds a new instance, so changing one returned value never alters later
        /// ones.
        /// </summary>
        public static RMapCameraRelativeCenter Center
        {
            get {
                return new RMapCameraRelativeCenter(0.5, 0.5);
            }
        }

        public static RMapCameraRelativeCenter NavigationDefault
        {
            get
            {
                return new RMapCameraRelativeCenter(0.5, 0.85);
            }
        }

        public RMapCameraRelativeCenter()
        {
            X = 0.5;
            Y = 0.5;
        }

        public RMapCameraRelativeCenter(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Item1 becomes X and Item2 becomes Y.
        /// </summary>
        public RMapCameraRelativeCenter((double, double) center) 
            : this(center.Item1, center.Item2)
        {
            
        }
    }
}
