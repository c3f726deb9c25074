/*
 * JSON shapes for saved routes. A wrapper holds a last-modified time and a list of routes. Each
 * route carries a hash, names, an icon, notifications, raw routing JSON and a feature collection
 * of RouteSpecific items.
 */
using System;
using System.Collections.Generic;
using JallaTro.Data.UserRoute;
using JallaTro.ViewModels;
using Newtonsoft.Json;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.Types
{
	public class RouteWrapper
	{
		public DateTime? LastModified { get; set; }
		public List<Route> Routes { get; set; }
	}

	public class Route
	{
		/// <summary>
		/// Read from and written to the JSON key _hash.
		/// </summary>
		[JsonProperty("_hash")]
		public string Hash {get; set;}

		public string ContentName { get; set; }

		public FeatureCollection<RouteSpecific, RouteProperties> Data {get; set;}

		public string HumanContentName { get; set; }

		public string Icon { get; set; }

		public string Id { get; set; }

		public DateTime? LastModified { get; set; }

		public string Notifications { get; set; }

		/// <summary>
		/// Kept as a raw JObject, so its fields are not checked during deserialization.
		/// </summary>
		public Newtonsoft.Json.Linq.JObject Routing { get; set; }

		public string Title { get; set; }
	}

	public class RouteSpecific
	{
		public RouteArray Ad { get; set; }

		public RouteArray Cesta { get; set; }

		public string ContentName { get; set; }
	}

	public class RouteProperties
	{
		public string ContentName { get; set; }
	}

	/// <summary>
	/// Lower-case member names match the JSON keys as they stand, and every field is nullable, so
	/// missing keys stay null.
	/// </summary>
	public class RouteArray
	{
		public int? bvr { get; set; }

		public int? bvx { get; set; }

		public int? bvy { get; set; }

		public int? cesta { get; set; }

		public string descr { get; set; }

		public double? dist { get; set; }

		public int? ds_at { get; set; }

		public int? ds_field { get; set; }

		public string ftype { get; set; }

		public string kategorija { get; set; }

		public int? odsek { get; set; }
	}
}
