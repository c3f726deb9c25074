/*
 * Registers the reportevents data type with the isCached and dbSave flags set, using the base
 * properties with nothing added.
 */
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.Types
{
    [Aggregator(dataType: "reportevents", isCached: true, dbSave: true, report: true, DeserializeType = typeof(FeatureCollection<ReportEvents, FeatureCollectionProperties>))]
    public class ReportEvents : GenericData
    {

    }
}
