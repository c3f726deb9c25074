/*
 * Request message for the route list with one Refresh flag, false unless set.
 */
namespace JallaTro.Data.Routes
{
	public class MessageGetRouteList
	{
		public bool Refresh
		{
			get;
			set;
		}
	}
}
