/*
 * Defines request and response shapes for saved route lists and for routing. These are a route
 * list response that can renumber its items, a sort request listing route ids, a routing request
 * made of road-section points, and a SignalR message that gets a fresh id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JallaTro.Data.DTO
{
	public class RoutesListResponse
	{
		public RoutesListResponse()
		{
			Routes = new List<RoutesListItemResponse>();
		}

		public DateTime? LastModified { get; set; }
		public List<RoutesListItemResponse> Routes { get; set; }

		/// <summary>
		/// Replaces each item's Order with its position in the list, starting at 0. Three routes
		/// get 0, 1 and 2 whatever values they arrived with, and a null list is left as it is.
		/// </summary>
		public void SetOrderNumbers()
		{
			if (Routes == null)
			{
				return;
			}

			var order = 0;
			foreach (var item in Routes)
			{
				item.Order = order;
				order++;
			}
		}
	}

	public class RoutesListItemResponse
	{
		public string EntityId { get; set; }
		public string Title { get; set; }
		public int Order { get; set; }
		public DateTime? LastModified { get; set; }
	}

	public class RoutesListSortRequest
	{
		public RoutesListSortRequest()
		{
			RouteIds = new List<string>();
		}
		public List<string> RouteIds { get; set; }
	}

	public class RoutingRequestPoint
	{
		public RoutingRequestPoint()
		{
			// Each new point gets a fresh GUID string, so separately created points carry distinct
			// ids unless Id is set explicitly.
			Id = Guid.NewGuid().ToString();
		}
		public string Id { get; set; }
		public string Odsek { get; set; }
		public double? Stacionaza { get; set; }
	}

	public class RoutingRequest
	{
		public RoutingRequest()
		{
			// The options are kept as strings: "fastest", one decimal place, and cache turned off.
			typeOfRoute = "fastest";
			decimalPlaces = "1";
			useCache = "false";
			Points = new List<RoutingRequestPoint>();
		}

		public string typeOfRoute { get; set; }
		public string decimalPlaces { get; set; }
		public string useCache { get; set; }
		public string dataSource { get; set; }
		public List<RoutingRequestPoint> Points { get; set; }
	}

	// signalR
	public class SignalRMessage
	{
		public SignalRMessage()
		{
			// Each message gets a new GUID string as its id, and TimeSent stays null until a
			// caller sets it.
			Id = Guid.NewGuid().ToString();
		}

		public string Id { get; set; }
		public double? TimeSent { get; set; }
	}
}
