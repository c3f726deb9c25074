/*
 * Plain data holders for the route builder: the options it opens with, the text and button shown
 * at its bottom, a map label linked to a route by id, and a response pairing a route with its
 * status.
 */
using JallaTro.Data.DTO;
using JallaTro.ViewModels.Item;
using Lanvatec.Owin.Common.GeoJSON;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other.ZemljevidWrapperComponents
{
	public class RouteBuilderOptions
	{
		public string Title { get; set; }
		public bool TitleVisible { get; set; }
		public string Profile { get; set; }
		public bool IsDetour { get; set; }
		public bool IsNew { get; set; }
		/// <summary>
		/// Editing is allowed unless a caller turns it off; every other flag here starts false.
		/// </summary>
		public bool CanEdit { get; set; } = true;
		public bool CloseOnRouteRefreshTimeout { get; set; }
		public System.Windows.Input.ICommand Back { get; set; }
		/// <summary>
		/// Assigned as given; nothing here copies or checks the sequence.
		/// </summary>
		public IEnumerable<Feature<GCFeatureProperties>> Waypoints { get; set; }
		public Xamarin.Forms.Button Button { get; set; }
	}

	public class RouteBuilderBottomData
	{
		public string Text { get; set; }
		public Color Color { get; set; }
		public bool IsRoadClosed { get; set; }
		public Button RightButton { get; set; }
		public bool? ShowTravelTime { get; set; }
	}

	/// <summary>
	/// A route's label on the map; a tap on it selects the route.
	/// </summary>
	public class RouteBuilderLabel : Lanvatec.AppXam.Map.DTO.IRMapViewLabelFeatureProperties
	{
		public int SortKey { get; set; }
		public string ContentName { get; set; }
		public string RouteBuilderId { get; set; }
		public string Title { get; set; }
	}

	public class RouteBuilderResponse
	{
		public Data.UserRoute.UserRouteNew Route { get; set; }

		public Data.DTO.Routing.RouteStatusResponseDTO Status { get; set; }
	}
}
