/*
 * Computes a view's position relative to its nearest non-View ancestor by adding its X and Y to
 * those of each enclosing View, recursing up the parent chain. A null view gives (0, 0).
 */
using Xamarin.Forms;

namespace JallaTro.Service
{
    public class DTUIElementHelper
    {
        public (double absoluteX, double absoluteY) GetAbsolutePosition(View el)
        {
            if (el == null)
                return (0.0, 0.0);

            var absoluteX = el.X;
            var absoluteY = el.Y;

            // Recursion stops at the first parent that is not a View. Example: X 10 in a parent at
            // X 20, inside one at X 5 whose parent is a page, gives 35.
            switch (el.Parent)
            {
                case View parentView:
                {
                    var parentPos = GetAbsolutePosition(parentView);
                    var parentX = parentPos.absoluteX;
                    var parentY = parentPos.absoluteY;
                    absoluteX += parentX;
                    absoluteY += parentY;
                    break;
                }
            }

            return (absoluteX, absoluteY);
        }
    }
}
