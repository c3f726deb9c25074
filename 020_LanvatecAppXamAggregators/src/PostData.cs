using System;

namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Uploads Data to the aggregator as the content named by the Aggregator attribute of Type.
    /// </summary>
    public class PostData
    {
        public Type Type { get; protected set; }
        public object Data { get; set; }
    }

    public class PostData<T> : PostData where T : class
    {
        public PostData()
        {
            Type = typeof(T);
        }

        public new T Data
        {
            get => (T)base.Data;
            set => base.Data = value;
        }
    }
}
