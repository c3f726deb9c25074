namespace Lanvatec.AppXam.Core.Interfaces
{
    /// <summary>
    /// Moves the published location along the loaded route between fixes (implemented by the app).
    /// </summary>
    public interface IRouteExtrapolation
    {
        bool Enabled { get; }
        ILocationData LastPublished { get; }
        bool CalculateBearingForUnsnappedLocations { get; set; }
        bool ShowDebugMostProbableRoute { get; set; }
        void Start();
        void Stop();
        void Update(ILocationData input);
    }
}
