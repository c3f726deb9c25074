namespace JallaTro.DataTemplates.RouteBuilder
{
    /// <summary>
    /// Row of the final route point: like the other rows but with no marker leading to a next
    /// point.
    /// </summary>
    public class RouteBuilderLastItemView : RouteBuilderItemView
    {
        public RouteBuilderLastItemView()
        {
            NextLocationVisible = false;
        }
    }
}
