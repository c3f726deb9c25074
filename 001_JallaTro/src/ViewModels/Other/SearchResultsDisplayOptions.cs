/*
 * Display flags that combine; for example, DisplayHeader | DisplaySearchBar is 17, and None is
 * zero.
 */
namespace JallaTro.ViewModels.Other
{
    using System;

    [Flags]
	public enum SearchResultsDisplayOptions
	{
		None = 0,
		DisplayHeader = 1,
		CanPickFromMap = 2,
		CanUseCurrentLocation = 4,
		UseHeaderPadding = 8,
		DisplaySearchBar = 16,
		StoreHistory = 32,
		DisplayRecentSearches = 64,
	}
}
