/*
 * Bundles the options handed to a geocoding search view model: a callback for a chosen search
 * result, a callback for a point picked on the map together with a list of pages, and flags that
 * control the results display.
 */
using System.Collections.Generic;
using JallaTro.Service;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other
{
    public class GeoCodingViewModelData
    {
        public System.Action<IGeoCodingItem> SearchResultSelectedAction { get; set; }
        public System.Action<IGeoCodingItem, IReadOnlyList<Page>> PickedFromMapAction { get; set; }
        public SearchResultsDisplayOptions DisplayOptions { get; set; }

        public GeoCodingViewModelData(System.Action<IGeoCodingItem> searchResultSelectedAction = null, System.Action<IGeoCodingItem, IReadOnlyList<Page>> pickedFromMapAction = null, SearchResultsDisplayOptions? displayOptions = SearchResultsDisplayOptions.DisplayHeader | SearchResultsDisplayOptions.CanPickFromMap | SearchResultsDisplayOptions.UseHeaderPadding | SearchResultsDisplayOptions.DisplayRecentSearches)
        {
            SearchResultSelectedAction = searchResultSelectedAction;
            PickedFromMapAction = pickedFromMapAction;
            // Leaving displayOptions out gives the default header, map-pick, padding and
            // recent-search flags. Passing an explicit null makes .Value throw
            // InvalidOperationException.
            DisplayOptions = displayOptions.Value;
        }
    }
}
