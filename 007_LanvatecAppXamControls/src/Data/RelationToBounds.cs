namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// The Relation of the current size to the bounds
    /// </summary>
    public enum RelationToBounds
    {
        /// <summary>
        /// Within the bounds.
        /// </summary>
        Within,
        /// <summary>
        /// The size exceeds the upper boundary.
        /// </summary>
        TooBig,
        /// <summary>
        /// The size is undercutting the lower boundary.
        /// </summary>
        TooSmall
    }
}
