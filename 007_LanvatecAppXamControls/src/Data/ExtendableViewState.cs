namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// Defines the current state of the extendable UI.
    /// </summary>
    public enum ExtendableViewState
    {
        /// <summary>
        /// The state is unknown.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// The UI is shrunk.
        /// </summary>
        Shrunk = 0,
        /// <summary>
        /// The UI is at the middle position.
        /// </summary>
        Middle = 1,
        /// <summary>
        /// The UI is extended.
        /// </summary>
        Extended = 2
    }
}
