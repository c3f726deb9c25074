using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;

namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Published by the DataAggregator when a content's data is loaded or changes.
    /// </summary>
    public class NewData
    {
        public string ContentName { get; set; }
        public Type Type { get; set; }
        public object Data { get; set; }
        public List<ContentEntry> ContentEntrys { get; set; }
        public DateTimeOffset? LastModified { get; set; }
    }

    public class NewData<T> : NewData where T : class
    {
        public NewData()
        {
            Type = typeof(T);
        }
    }
}
