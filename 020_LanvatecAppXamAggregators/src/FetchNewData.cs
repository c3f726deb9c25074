namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Published after sign-in so the DataAggregator refetches with the user's token.
    /// </summary>
    public class FetchNewData
    {
        public string AccessToken { get; set; }
    }
}
