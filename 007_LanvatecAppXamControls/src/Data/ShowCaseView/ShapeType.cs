/*
 * Lists the two shapes, rectangle or circle, for showcase-view data.
 */
namespace Lanvatec.AppXam.Controls.Data.ShowCaseView
{
    public enum ShapeType
    {
        Rectangle,
        Circle
    }
}
