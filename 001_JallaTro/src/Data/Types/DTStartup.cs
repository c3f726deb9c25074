/*
 * Carries a startup report, registered under "dtstartup" and deserialized directly as this type:
 * device and user identifiers, an action, client and paused timestamps, and a list of metrics.
 */
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Data.Types;
using System;
using System.Collections.Generic;

namespace JallaTro.Data.Types
{
    [Aggregator("dtstartup", writeChanges:false, serializeAsFeatureCollection:false, deserializeFromMemoryStream: true, DeserializeType = typeof(DTStartup))]
    public class DTStartup 
    {
        public string DeviceUUID { get; set; }
        public string UserID { get; set; }
        public string Action { get; set; }
        public DateTime? ClientTs { get; set; }

        public DateTime? PausedTS { get; set; }

        public IList<MetricsData> MetricsData { get; set; }
        
    }
}
