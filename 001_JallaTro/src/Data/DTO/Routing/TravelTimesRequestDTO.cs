/*
 * Holds the points of a travel time request in a list that starts empty rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JallaTro.Data.DTO.Routing
{
	public class TravelTimesRequestDTO
	{
		public List<TravelTimeRequestPoint> Points { get; set; } = new List<TravelTimeRequestPoint>();
	}
}
