using System;

namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Settings of the DataAggregator, filled in by the app at start.
    /// </summary>
    public class Settings
    {
        public string Url { get; set; }
        public Serializer DataSerializer { get; set; }
        public string DeviceManufacturer { get; set; }
        public string Language { get; set; }
        public int ModelVersion { get; set; }
        public Func<string> getRunId { get; set; }
        public string Application { get; set; }
        public TimeSpan RefreshInterval { get; set; }
    }
}
