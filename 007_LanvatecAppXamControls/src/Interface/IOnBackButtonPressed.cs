namespace Lanvatec.AppXam.Controls.Interface
{
    /// <summary>
    /// The return type is a nullable bool, so implementers may answer true, false or null.
    /// </summary>
    public interface IOnBackButtonPressed
    {
        /// <summary>
        /// Calling the OnBackButtonPressed method
        /// </summary>
        /// <param name="sender">the object calling the event</param>
        /// <returns>Returns true if the event happends</returns>
        bool? OnBackButtonPressed(object sender);
    }
}
