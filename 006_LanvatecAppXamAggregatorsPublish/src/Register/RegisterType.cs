/*
 * Describes one content registered with the aggregator: its type, settings copied from the type's
 * AggregatorAttribute and optionally overridden per instance, the bound view model, cache metadata
 * and the received Data. The generic form only supplies typeof(T). Setting Data rebuilds
 * ContentEntrys through LoadContentEntrys, and the getter builds the list lazily when the loader
 * arrives after the data. CreateRequestForTypes reads ContentName, UCData, Data and ModifiedTime.
 */
using Newtonsoft.Json.Linq;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanvatec.AppXam.Aggregators.PublishTypes.Register
{
    public class RegisterType<T> : RegisterType where T : class
    {
        public RegisterType() : base(typeof(T))
        {
        }

        public RegisterType(IViewModel bindedData = null, object ucData = null, string contentName = null,
            bool? periodicalRefresh = null, bool? requestsEachTime = null, bool? cacheToDatabase = null) : base(typeof(T), bindedData, ucData, contentName, periodicalRefresh, requestsEachTime, cacheToDatabase)
        {

        }
    }

    public class RegisterType
    {
        public RegisterType()
        {
        }

        /// <summary>
        /// Copies the attribute's settings. Without an attribute, or with a null type, they keep
        /// their C# defaults, so CacheToDatabase is false here even though the attribute defaults
        /// it to true.
        /// </summary>
        public RegisterType(Type type) : this()
        {
            Type = type;
            var atr = type.GetAggregatorAttribute();
            if (atr != null)
            {
                ContentName = atr.ContentName;
                PeriodicalRefresh = atr.PeriodicalRefresh;
                RequestsEachTime = atr.RequestsEachTime;
                CacheToDatabase = atr.CacheToDatabase;
                DeserializeType = atr.DeserializeType;
            }
        }

        /// <summary>
        /// A non-null argument overrides the attribute value, and null keeps it. For example, a
        /// type whose attribute leaves CacheToDatabase at true, registered with cacheToDatabase
        /// false, ends up false.
        /// </summary>
        public RegisterType(Type type, IViewModel bindedData = null, object ucData = null, string contentName = null,
                    bool? periodicalRefresh = null, bool? requestsEachTime = null, bool? cacheToDatabase = null) : this(type)
        {
            if (contentName != null && ContentName != contentName) ContentName = contentName;
            if (periodicalRefresh != null && PeriodicalRefresh != periodicalRefresh.Value) PeriodicalRefresh = periodicalRefresh.Value;
            if (requestsEachTime != null && RequestsEachTime != requestsEachTime.Value) RequestsEachTime = requestsEachTime.Value;
            if (cacheToDatabase != null && CacheToDatabase != cacheToDatabase.Value) CacheToDatabase = cacheToDatabase.Value;

            BindedData = bindedData;
            UCData = ucData;
        }

        public Type Type { get; set; }

        public string ContentName { get; set; }

        public IViewModel BindedData { get; set; }

        public DateTime? ModifiedTime { get; set; }

        public DateTime? Expires { get; set; }

        public string ETag { get; set; }

        public string Language { get; set; }

        public object UCData { get; set; }

        public bool PeriodicalRefresh { get; set; }

        public bool RequestsEachTime { get; set; }

        public bool CacheToDatabase { get; set; }

        private object data;
        public object Data {
            get
            {
                return data;
            }
            set
            {
                // Once the setter finishes, the cached list holds the loader's result for non-null
                // data, and it is null when the data is null or no loader is set.
                data = value;

                if(contentEntrys == null && LoadContentEntrys != null)
                {
                    contentEntrys = LoadContentEntrys(Data).ToList();
                }

                if (data != null && LoadContentEntrys != null)
                {
                    contentEntrys = LoadContentEntrys(Data).ToList();
                }
                else
                {
                    contentEntrys = null;
                }
            }
        }
        public Type DeserializeType { get; set; }

        public Func<object, IEnumerable<ContentEntry>> LoadContentEntrys { get; set; }

        public Func<JToken, JToken> BeforeDeserialize { get; set; }

        private List<ContentEntry> contentEntrys;
        public List<ContentEntry> ContentEntrys
        {
            get
            {
                // Covers Data set before LoadContentEntrys. The first read then calls the loader
                // once and caches the result, and a later loader change takes effect only when
                // Data is set again.
                if (Data != null && contentEntrys == null && LoadContentEntrys != null)
                {
                    contentEntrys = LoadContentEntrys(Data).ToList();
                }

                return contentEntrys;
            }
        }
    }
}
