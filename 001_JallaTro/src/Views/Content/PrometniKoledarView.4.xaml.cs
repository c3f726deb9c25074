namespace JallaTro.Views.Content
{
    using JallaTro.ViewModels.Content;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("JallaTro/Views/Content/PrometniKoledarView.xaml")]
    public partial class PrometniKoledarView : ContentView
	{
		public PrometniKoledarView()
		{
		}

        private DataTemplate CreateWeekTemplate()
        {
            return new DataTemplate(() =>
            {
                var daysView = new CollectionView
                {
                    ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                    ItemTemplate = this.CreateDayTemplate()
                };

                // Each week row lists its own days horizontally.
                daysView.SetBinding(ItemsView.ItemsSourceProperty, nameof(CalendarWeek.Days));
                // The template's binding context is a CalendarWeek, so the height is read from
                // this view's BindingContext. A DayHeight change on the screen's view model
                // resizes every week row.
                daysView.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.DayHeight", source: this));

                return daysView;
            });
        }
	}
}
