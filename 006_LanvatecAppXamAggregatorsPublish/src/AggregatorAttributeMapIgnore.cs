/*
 * Data-free marker attribute that can be placed at most once on each property.
 */
using System;

namespace Lanvatec.AppXam.Aggregators.PublishTypes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class AggregatorAttributeMapIgnore : Attribute
    {
        public AggregatorAttributeMapIgnore()
        {
        }
    }
}
