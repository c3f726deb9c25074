using Lanvatec.AppXam.Pages;
using System.Collections.Generic;

namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// The DataAggregator's answer to a list of LoadDataDetail.
    /// </summary>
    public class NewDataDetail
    {
        public List<ContentEntry> ContentEntrys { get; set; }
    }
}
