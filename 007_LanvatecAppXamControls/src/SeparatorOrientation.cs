/*
 * The two directions, horizontal or vertical, a separator can run.
 */
namespace Lanvatec.AppXam.Controls
{
    public enum SeparatorOrientation
    {
        Horizontal,
        Vertical
    }
}
