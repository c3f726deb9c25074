namespace Lanvatec.AppXam.Core.Interfaces
{
    /// <summary>
    /// The app settings the libraries read.
    /// </summary>
    public interface ISettings
    {
        bool MonitorLocation { get; }
    }
}
