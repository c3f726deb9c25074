/*
 * Two vertical placements; Above and Under alias Top and Bottom values.
 */
namespace Lanvatec.AppXam.Controls.Data.ShowCaseView
{
    public enum VerticalPosition
    {
        Top,
        Bottom,
        Above = Top,
        Under = Bottom
    }
}
