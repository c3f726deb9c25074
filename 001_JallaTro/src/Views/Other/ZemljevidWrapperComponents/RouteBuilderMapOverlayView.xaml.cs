/*
 * Lays out a Xamarin.Forms overlay grid for a route builder. On each size allocation it pads the
 * back button below the device safe area. RefreshLocationsContainer rebuilds tap-to-swap icons
 * between consecutive locations, but only when the binding context is a
 * RouteBuilderMapOverlayViewModel.
 */
using System.Linq;
using JallaTro.Converters;
using JallaTro.DataTemplateSelector;
using JallaTro.Resources;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
	public partial class RouteBuilderMapOverlayView : Grid
	{
		#region Fields
		private readonly ResourcesManager _resourcesManager;
		#endregion

		#region Constructors
		public RouteBuilderMapOverlayView ()
		{
			InitializeComponent ();
			_resourcesManager = Caliburn.Micro.IoC.Get<ResourcesManager> ();
		}
		#endregion

		#region Methods
		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);
			if (BackButton != null)
			{
				var safeArea = Caliburn.Micro.IoC.Get<Lanvatec.AppXam.Pages.IPlatformUIElementHelper> ().GetSafeArea ();
				// With a safe-area top of 20, the top padding becomes 25.
				BackButton.HeaderPadding = new Thickness (15, 5 + safeArea.Top, 15, 5);
			}
		}
		public void RefreshLocationsContainer()
		{
			if(BindingContext is RouteBuilderMapOverlayViewModel vm)
			{
				// Keeps the first child and removes earlier icons so repeated calls don't stack
				// them; ToList copies the list so removing doesn't alter the enumeration.
				foreach (var child in LocationsContainer.Children.Skip (1).ToList ())
					LocationsContainer.Children.Remove (child);

				if (vm.CanEdit) {
					// N items give N-1 icons; zero or one item gives none.
					for (int i = 0; i < vm.Items.Count - 1; i++) {
						var swapIcon = new Lanvatec.AppXam.Controls.DtLabel {
							Padding = new Thickness (10, 0),
							DtIcon = Lanvatec.AppXam.Controls.DtLabelNames.detour,
							VerticalTextAlignment = TextAlignment.Center,
							HorizontalTextAlignment = TextAlignment.Center,
							BackgroundColor = Color.Transparent,
							TextColor = _resourcesManager.TextColor1
						};
						swapIcon.GestureRecognizers.Add (new TapGestureRecognizer { Command = vm.SwapLocations , CommandParameter = vm.Items[i]});
						// A per-iteration copy, since the lambdas would otherwise all capture the
						// final i.
						int index = i;

						LocationsContainer.Children.Add (swapIcon, Constraint.RelativeToParent ((p) => {
							return p.Width - 40;
						}), Constraint.RelativeToParent ((p) => {
							// With spacing 10, index 2 gives y = 25 + 2 × 50 = 125.
							return 25 + index * (40 + LocationsContainerLocations.Spacing);
						}), Constraint.RelativeToParent ((p) => {
							return 40;
						}), Constraint.RelativeToParent ((p) => {
							return 50 + LocationsContainerLocations.Spacing;
						}));
					}
				}
			}
		}
		#endregion
	}
}
