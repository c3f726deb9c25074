/*
 * Field declarations for the view's named elements (a scroll view, a container, a Frame, a Grid, a
 * CarouselView and a CardView), plus a reference to the view itself.
 */
using JallaTro.Views.Other;
using Xamarin.Forms;

namespace JallaTro.Views.Content
{
    public partial class PrometniKoledarView
    {
        private PrometniKoledarView @this;
        private ScrollView Scroll;
        private StackLayout Container;
        private Frame CalendarContainer;
        private Grid CalendarDayNames;
        private CarouselView CalendarCarousel;
        private CardView TodayContainer;
    }
}
