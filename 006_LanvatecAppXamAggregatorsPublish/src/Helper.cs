/*
 * Extension methods that read the AggregatorAttribute of a type, including one inherited from a
 * base class, and its content name, returning null for a null type or a type without the
 * attribute.
 */
using System;
using System.Reflection;

namespace Lanvatec.AppXam.Aggregators.PublishTypes
{
    public static class Helper
    {
        public static AggregatorAttribute GetAggregatorAttribute(this Type type)
        {
            if (type == null) return null;
            return type.GetTypeInfo().GetCustomAttribute<AggregatorAttribute>();
        }

        public static string GetAggregatorContentName(this Type type)
        {
            return type.GetAggregatorAttribute()?.ContentName;
        }
    }
}
