// The app settings the libraries read.
namespace Lanvatec.AppXam.Core.Interfaces
{
    public interface ISettings
    {
        bool MonitorLocation { get; }
    }
}
