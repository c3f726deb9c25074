/*
 * Horizontal variant of the transform action in which every member does nothing or returns a fixed
 * value. Layout, max-size and orientation changes are ignored, and every position query returns
 * Rectangle.Zero.
 */
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls.Data.TransformActions
{
    public class HorizontalTransformAction : TransformAction, Interface.ITransformAction
    {
        public HorizontalTransformAction(ExtendableView view, double density, double screenWidth, double screenHeight) :
            base(view, density, screenWidth, screenHeight)
        {
        }

        public void HandleScreenOrientationChange(bool isPortrait)
        {
        }

        protected override void RefreshLayout()
        {
        }

        protected override void RefreshMaxSize()
        {
        }

        /// <summary>
        /// Because this always rejects, SetLayout on this action only takes effect when called with
        /// overrideBounds true.
        /// </summary>
        protected override bool CheckBounds(Rectangle rect)
        {
            return false;
        }

        public Rectangle GetShrinkedPosition()
        {
            return Rectangle.Zero;
        }

        public Rectangle GetMiddlePosition(double progress)
        {
            return Rectangle.Zero;
        }

        public Rectangle GetExtendedPosition()
        {
            return Rectangle.Zero;
        }
    }
}
