namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Wire format of aggregator requests and replies.
    /// </summary>
    public enum Serializer
    {
        Json
    }
}
