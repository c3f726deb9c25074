/*
 * Easing choices for camera moves: eased in and out, or linear.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public enum RMapCameraInterpolator
    {
        EaseInOut,
        Linear
    }
}
