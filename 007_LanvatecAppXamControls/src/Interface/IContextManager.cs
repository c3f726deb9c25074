namespace Lanvatec.AppXam.Controls.Interface
{
    /// <summary>
    /// Lets code outside a context menu dismiss the most recent one through the same back-gesture
    /// path, so programmatic closing matches user closing.
    /// </summary>
    public interface IContextManager
    {
        /// <summary>
        /// Closes the last context menu.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the last shown context menu is <b>not</b> visible, this call should have no affect.
        /// </para>
        /// <para>
        /// If the last shown context menu is visible, it should call the <see cref="IContextMenu.OnBackButtonPressed"/> so that the menu closes exactly like
        /// when the user clicks the back gesture of the UI.
        /// </para>
        /// </remarks>
        void CloseLastContextMenu();
    }
}
