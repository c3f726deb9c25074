namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// The direction in which the extendable UI grows.
    /// </summary>
    public enum ExtendableViewOrientation
    {
        /// <summary>
        /// Grows from top to bottom.
        /// </summary>
        TopToBottom,
        /// <summary>
        /// Grows from bottom to top.
        /// </summary>
        BottomToTop,
        /// <summary>
        /// Grows from left to right.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Grows from right to left.
        /// </summary>
        RightToLeft
    }
}
