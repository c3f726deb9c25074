// Row of the final route point: like the other rows but with no marker leading to a next point.
namespace JallaTro.DataTemplates.RouteBuilder
{
    public class RouteBuilderLastItemView : RouteBuilderItemView
    {
        public RouteBuilderLastItemView()
        {
            NextLocationVisible = false;
        }
    }
}
