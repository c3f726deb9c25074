/*
 * Corner positions for map controls; Lower_right is an alias of BottomRight.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public enum RMapControlPosition
    {
        BottomLeft,
        BottomRight,
        Upper_right,
        Lower_right = BottomRight
    }
}
