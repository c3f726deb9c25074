/*
 * Empty route response type with only a parameterless constructor and no data.
 */
using JallaTro.Data.DTO;
using Newtonsoft.Json;

namespace JallaTro.Data.Routes
{
	public class GetRoutesResponseData
	{
		public GetRoutesResponseData()
		{
		}
	}
}
