// Published after sign-in so the DataAggregator refetches with the user's token.
namespace Lanvatec.AppXam.Aggregators
{
    public class FetchNewData
    {
        public string AccessToken { get; set; }
    }
}
