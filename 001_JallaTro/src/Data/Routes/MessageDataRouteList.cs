/*
 * Message pairing an error flag with a task that yields the routes list response; the constructor
 * sets neither.
 */
using System.Threading.Tasks;
using JallaTro.Data.DTO;

namespace JallaTro.Data.Routes
{
	public class MessageDataRouteList
	{
		public MessageDataRouteList()
		{

		}

		public bool Error
		{
			get;
			set;
		}

		public Task<RoutesListResponse> Routes
		{
			get;
			set;
		}
	}
}
