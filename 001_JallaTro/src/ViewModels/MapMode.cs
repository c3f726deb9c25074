namespace JallaTro.ViewModels
{
	/// <summary>
	/// Display mode of the map screen.
	/// </summary>
	public enum MapMode
	{
		/// <summary>
		/// Normalen način, prikazan na domači strani - karta, search results, overlay...
		/// </summary>
		Normal,
		/// <summary>
		/// Način, kjer lahko uporabnik izbirata lokacijo...
		/// </summary>
		LocationPicker,
		/// <summary>
		/// Način za prikaz načrtovane poti ali obstoječe poti...
		/// </summary>
		RouteOverview,
		/// <summary>
		/// Način za prikaz ene lokacije - recimo ob izbiri lokacije iz rezultatov iskanja
		/// </summary>
		FeatureHighlight,
		/// <summary>
		/// Način za načrtovanje poti - recimo ob izbiri točk poti
		/// </summary>
		RouteBuilder
	}
}
