namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// Defines the direction in which the VerticalSlideView UI opens.
    /// </summary>
    public enum VerticalSlideViewOrientation
    {
        /// <summary>
        /// Opens from bottom to top.
        /// </summary>
        BottomToTop,
        /// <summary>
        /// Opens from top to bottom.
        /// </summary>
        TopToBottom,
        Top = TopToBottom
    }
}
