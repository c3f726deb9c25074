namespace Lanvatec.AppXam.Controls.Data
{
    /// <summary>
    /// Defines the current state of the VerticalSlideView UI
    /// </summary>
    public enum VerticalSlideViewState
    {
        /// <summary>
        /// The UI is closed.
        /// </summary>
        Closed,
        /// <summary>
        /// The UI is open at a selected anchor position.
        /// </summary>
        Anchored,
        /// <summary>
        /// The UI is open.
        /// </summary>
        Open,
        /// <summary>
        /// The UI is moved by the user currently.
        /// </summary>
        Dragging,
        /// <summary>
        /// Other names the app uses for the states above.
        /// </summary>
        Opened = Open,
        Expanded = Open,
        Normal = Anchored,
        Collapsed = Closed
    }
}
