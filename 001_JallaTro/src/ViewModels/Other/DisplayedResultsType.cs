/*
 * Which results are shown: none, search, recent, or a no-results state.
 */
namespace JallaTro.ViewModels.Other
{
    public enum DisplayedResultsType
    {
        None,
        Search,
        Recent,
        NoResults
    }
}
