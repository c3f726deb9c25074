/*
 * Holds client settings that the aggregator stores under "dtsettings" and deserializes directly as
 * this type, not as a feature collection; it is the only type here registered with writeChanges
 * true. Every value is nullable, so keys absent from the payload stay null, and callers must
 * supply their own defaults.
 */
using System.Collections.Generic;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Data.Types;

namespace JallaTro.Data.Types
{
    [Aggregator("dtsettings", writeChanges: true, deserializeFromMemoryStream: true, DeserializeType = typeof(DTSettings))]
    public class DTSettings
    {

        /// <summary>
        /// Map tile-layer options plus a second fcd layer that has its own URL, grid extent,
        /// origin, tile size, opacity and reload interval in milliseconds.
        /// </summary>
        public class MapSettings
        {
            public string tileUrl { get; set; }
            public string projection { get; set; }

            public IList<int?> resolutions { get; set; }
            public int? tileSize { get; set; }
            public int? maxLevel { get; set; }
            public string attribution { get; set; }
            public IList<double?> tileGridOrigin { get; set; }
            public double? tileOpacity { get; set; }
            public IList<double?> center { get; set; }
            public IList<double?> extent { get; set; }
            public int? zoom { get; set; }
            public string fcdUrl { get; set; }
            public IList<double?> fcdTileGridExtent { get; set; }
            public IList<double?> fcdTileGridOrigin { get; set; }
            public int? fcdTileSize { get; set; }
            public double? fcdOpacity { get; set; }
            public int? fcdReloadMs { get; set; }
            public string headingIcon { get; set; }
            public string headingIconNotAccurate { get; set; }

            
        }

        public MapSettings mapsettings { get; set; }

        /// <summary>
        /// The acc-prefixed values are thresholds and time windows in milliseconds, kept as raw
        /// numbers; nothing in this file interprets them.
        /// </summary>
        public double? accXYCriticalThreshold { get; set; }
        public double? accCriticalThreshold { get; set; }
        public double? accMinSpeed { get; set; }
        public int? accMinSpeedWindowMS { get; set; }
        public int? accCriticalMaxLastLocationMS { get; set; }
        public string accCriticalDCName{ get; set; }
        public int? accMinSentIntervalMS { get; set; }
        
    }
}
