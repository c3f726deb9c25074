// Wire format of aggregator requests and replies.
namespace Lanvatec.AppXam.Aggregators
{
    public enum Serializer
    {
        Json,
        // No protobuf contracts exist for the 006 DTOs, so Protobuf goes over the wire as Json here.
        Protobuf
    }
}
