// Wire format of aggregator requests and replies.
namespace Lanvatec.AppXam.Aggregators
{
    public enum Serializer
    {
        Json
    }
}
