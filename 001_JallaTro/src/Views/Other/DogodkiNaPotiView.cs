using System.Collections;
using JallaTro.DataTemplates;
using Xamarin.Forms;

namespace JallaTro.Views.Other
{
    /// <summary>
    /// List of the events along a route, with a "no events" row when the list is empty; a tap on an event runs its CmdAction.
    /// </summary>
    public class DogodkiNaPotiView : ContentView
    {
        public static readonly BindableProperty EventsProperty = BindableProperty.Create(nameof(Events), typeof(IEnumerable), typeof(DogodkiNaPotiView));
        public static readonly BindableProperty NoEventsContextProperty = BindableProperty.Create(nameof(NoEventsContext), typeof(object), typeof(DogodkiNaPotiView));

        public IEnumerable Events { get => (IEnumerable)GetValue(EventsProperty); set => SetValue(EventsProperty, value); }
        public object NoEventsContext { get => GetValue(NoEventsContextProperty); set => SetValue(NoEventsContextProperty, value); }

        public DogodkiNaPotiView()
        {
            // As the view of DogodkiNaPotiViewModel the events are its Parameter; hosts bind Events themselves.
            this.SetBinding(EventsProperty, "Parameter");

            var noEvents = new DtItemView();
            noEvents.SetBinding(BindingContextProperty, new Binding(nameof(NoEventsContext), source: this));

            var list = new StackLayout { Spacing = 0 };
            list.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Events), source: this));
            BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdAction");
                return new DtItemDescriptionView { GestureRecognizers = { tap } };
            }));
            BindableLayout.SetEmptyView(list, noEvents);
            Content = list;
        }
    }
}
