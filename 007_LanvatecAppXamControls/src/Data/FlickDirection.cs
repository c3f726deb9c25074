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
        Shrink,
        /// <summary>
        /// Names by gesture, as the transform actions report them: FlickDown extends, FlickUp shrinks.
        /// </summary>
        FlickUp = Shrink,
        FlickDown = Extend
    }
}
