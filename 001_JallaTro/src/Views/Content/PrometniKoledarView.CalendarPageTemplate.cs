/*
 * Builds the template for one calendar page, which is a vertical list bound to the page item's
 * Weeks, with each row drawn by the week template.
 */
using Xamarin.Forms;

namespace JallaTro.Views.Content
{
	public partial class PrometniKoledarView : global::Xamarin.Forms.ContentView
	{
		private global::Xamarin.Forms.DataTemplate CreateCalendarPageTemplate()
		{
			return new global::Xamarin.Forms.DataTemplate(() =>
			{
				var weeksView = new global::Xamarin.Forms.CollectionView();
				// "Weeks" is resolved against the page item set as this view's binding context.
				weeksView.SetBinding(global::Xamarin.Forms.ItemsView.ItemsSourceProperty, "Weeks");
				// Each page is capped at 140 units, so rows beyond that scroll without a visible
				// bar.
				weeksView.HeightRequest = 140d;
				weeksView.VerticalScrollBarVisibility = global::Xamarin.Forms.ScrollBarVisibility.Never;
				weeksView.ItemsLayout = new global::Xamarin.Forms.LinearItemsLayout(global::Xamarin.Forms.ItemsLayoutOrientation.Vertical);
				weeksView.ItemTemplate = CreateWeekTemplate();
				return weeksView;
			});
		}
	}
}
