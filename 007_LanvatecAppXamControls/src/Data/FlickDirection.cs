namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// The direction/action of the flick on the UI.
    /// </summary>
    public enum FlickDirection
    {
        /// <summary>
        /// No direction.
        /// </summary>
        None,
        /// <summary>
        /// The UI should extend.
        /// </summary>
        Extend,
        /// <summary>
        /// The UI should Shrink.
        /// </summary>
        Shrink
    }
}
