namespace JallaTro.Views.Content
{
    using JallaTro.ViewModels.Content;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class PrometniKoledarView : ContentView
	{
        /// <summary>
        /// Each row created from this template gets its own horizontal CollectionView, and that
        /// view builds its day cells with CreateCalendarDayView.
        /// </summary>
        private DataTemplate CreateWeekTemplate()
        {
            return new DataTemplate(() =>
            {
                var daysView = new CollectionView
                {
                    ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                    ItemTemplate = new DataTemplate(this.CreateCalendarDayView)
                };

                // The path "Days" resolves against the week item that the row is bound to.
                daysView.SetBinding(ItemsView.ItemsSourceProperty, nameof(CalendarWeek.Days));
                // The source is this view, so every row's height follows the same DayHeight on the
                // view's own BindingContext rather than on the week item.
                daysView.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.DayHeight", source: this));

                return daysView;
            });
        }
	}
}
