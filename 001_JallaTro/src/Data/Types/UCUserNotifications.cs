/*
 * Member-less type registering the UCUserNotifications data type with the isCached and dbSave
 * flags set and JObject as the deserialize type.
 */
using Newtonsoft.Json.Linq;
using Lanvatec.AppXam.Aggregators.PublishTypes;

namespace JallaTro.Data.Types
{
    [Aggregator(dataType: "UCUserNotifications", isCached: true, dbSave: true, report: true, DeserializeType = typeof(JObject))]
    public class UCUserNotifications
	{
    }
}
