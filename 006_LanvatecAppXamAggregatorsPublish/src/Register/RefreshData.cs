/*
 * Pairs a refreshing flag with the Type it concerns. The generic subclass fills Type from T, and
 * the flag can be set only through the constructor.
 */
using System;

namespace Lanvatec.AppXam.Aggregators.PublishTypes.Register
{
    public class RefreshData
    {
        public Type Type { get; set; }
        public bool IsRefreshing { get; private set; }
        
        public RefreshData(bool isRefreshing)
        {
            IsRefreshing = isRefreshing;
        }
    }

    public class RefreshData<T> : RefreshData where T : class
    {
        public RefreshData(bool isRefreshing) : base(isRefreshing)
        {
            Type = typeof(T);
        }
    }
}
