// The DataAggregator's answer to a list of LoadDataDetail.
using Lanvatec.AppXam.Pages;
using System.Collections.Generic;

namespace Lanvatec.AppXam.Aggregators
{
    public class NewDataDetail
    {
        public List<ContentEntry> ContentEntrys { get; set; }
    }
}
