using System;

namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Asks the DataAggregator for a content's data; Refresh forces a fetch from the server.
    /// </summary>
    public class LoadData
    {
        public Type Type { get; protected set; }
        public bool Refresh { get; set; }
    }

    public class LoadData<T> : LoadData where T : class
    {
        public LoadData()
        {
            Type = typeof(T);
        }
    }
}
