using System;

namespace Lanvatec.AppXam.Aggregators.PublishTypes
{
    /// <summary>
    /// Inherited is true, so a subclass of an annotated class picks up the same content name and
    /// rules unless it declares its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class AggregatorAttribute : Attribute
    {
        /// <summary>
        /// Defaults: no periodic refresh, no request each time, cached to the database. The named
        /// parameters after cacheToDatabase are the forms of other versions that the app uses; of
        /// those only dataType, the content name, is kept.
        /// </summary>
        public AggregatorAttribute(string contentName = null, bool periodicalRefresh = false, bool requestsEachTime = false, bool cacheToDatabase = true,
            bool serializeAsFeatureCollection = false, bool writeChanges = false, bool deserializeFromMemoryStream = false,
            string dataType = null, bool isCached = false, bool dbSave = false, bool report = false)
        {
            ContentName = contentName ?? dataType;
            PeriodicalRefresh = periodicalRefresh;
            RequestsEachTime = requestsEachTime;
            CacheToDatabase = cacheToDatabase;
        }
       
        public string ContentName { get; set; }

        public bool PeriodicalRefresh { get; set; }

        public bool RequestsEachTime { get; set; }

        public bool CacheToDatabase { get; set; }

        /// <summary>
        /// Not a constructor parameter, so it can only be set by a named argument in the attribute
        /// usage.
        /// </summary>
        public Type DeserializeType { get; set; }
    }
}
