/*
 * A route-builder waypoint row that forwards its search bar's focus changes to commands its owner
 * assigns; Focused and Unfocused must be set before those events fire.
 */
using JallaTro.Data.DTO;
using JallaTro.ViewModels.Item;
using Lanvatec.Owin.Common.GeoJSON;
using System.Windows.Input;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other.ZemljevidWrapperComponents
{
	public class RouteBuilderEntry : ItemPlainViewModel<Feature<GCFeatureProperties>>
	{
		public ICommand Focused { get; set; }
		public ICommand Unfocused { get; set; }
		public ICommand RemoveEntryTap { get; set; }
		public bool CanEdit { get; set; }

		public void OnSearchBarFocused()
		{
			Focused.Execute(null);
		}

		public void OnSearchBarUnfocused()
		{
			Unfocused.Execute(null);
		}
	}
}
