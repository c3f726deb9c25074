/*
 * Holds showcase notice settings; shape padding defaults to 10 and shape animation to on.
 */
namespace Lanvatec.AppXam.Controls.Data.ShowCaseView
{
	public class ShowCaseViewOptions
	{
        public VerticalPosition NoticeVerticalPosition { get; set; }
        public ShapeType Shape { get; set; }
        public float ShapePadding { get; set; } = 10;
        public bool ShapeAnimate { get; set; } = true;
	}
}
