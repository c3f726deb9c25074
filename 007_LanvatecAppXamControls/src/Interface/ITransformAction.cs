using System;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls.Interface
{
    /// <summary>
    /// Provides access to different shape information for a general purpose.
    /// </summary>
    public interface ITransformAction
    {
        /// <summary>
        /// Gets or sets requested Layout for changes
        /// </summary>
        EventHandler<Rectangle> RequestLayout { get; set; }

        /// <summary>
        /// Gets the shrinked position.
        /// </summary>
        /// <returns>Gets the shrinked position of the shape.</returns>
        Rectangle GetShrinkedPosition();

        /// <summary>
        /// Gets the middle position.
        /// </summary>
        /// <returns>Gets the middle position of the shape.</returns>
        /// <param name="e">Min size.</param>
        Rectangle GetMiddlePosition(double e);

        /// <summary>
        /// Gets the extended position.
        /// </summary>
        /// <returns>Gets the extended position of the shape.</returns>
        Rectangle GetExtendedPosition();

        /// <summary>
        /// Sets the layout.
        /// </summary>
        /// <param name="rect">The layout to set.</param>
        /// <param name="loggerName">The name/tag of the logger.</param>
        /// <param name="overrideBounds">Set the new layout without checking configured bounds</param>
        void SetLayout(Rectangle rect, string loggerName = "", bool overrideBounds = false);

        /// <summary>
        /// Handles orientation switches of the device to update the Layout cache.
        /// </summary>
        /// <param name="isPortrait">Is the new orientation portrait.</param>
        void HandleScreenOrientationChange(bool isPortrait);

        /// <summary>
        /// Begins the touch.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        void BeginTouch(double x, double y);

        /// <summary>
        /// User moves the shape.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        void MoveTouch(double x, double y);

        /// <summary>
        /// User finished the shape gesture.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        void FinishTouch(double x, double y);
    }
}
