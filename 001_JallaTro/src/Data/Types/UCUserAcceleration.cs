/*
 * Payload shapes for two client reports, registered under agg.acceleration and UCUserLocation with
 * JObject as the deserialize type. An acceleration report pairs one location sample with one
 * acceleration reading, while a location report carries a list of samples. Both carry a run id and
 * a client send time.
 */
using System;
using System.Collections.Generic;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Newtonsoft.Json.Linq;

namespace JallaTro.Data.Types
{
	[Aggregator(dataType: "agg.acceleration", isCached: false, dbSave: false, report: true, DeserializeType = typeof(JObject))]
	public class UCUserAcceleration
	{
		public string RunId { get; set; }

		public DateTimeOffset? ClientSentTS { get; set; }

		public UCUserLocData position { get; set; }

		public UCUserAccData acceleration { get; set; }
	}

	[Aggregator(dataType: "UCUserLocation", isCached: false, dbSave: true, report: true, DeserializeType = typeof(JObject))]
	public class UCUserLocation
	{
		public string RunId { get; set; }

		public DateTimeOffset? ClientSentTS { get; set; }

		public IList<UCUserLocData> Data { get; set; }
	}

	public class UCUserLocData
	{
		public DateTime? ClientTS { get; set; }

		public double? latitude { get; set; }

		public double? longitude { get; set; }

		public double? accuracy { get; set; }

		public double? altitude { get; set; }

		public double? altitudeAccuracy { get; set; }

		public double? heading { get; set; }

		public double? speed { get; set; }

		/// <summary>
		/// Typed as object, so any JSON value fits here.
		/// </summary>
		public object timestamp { get; set; }

		/// <summary>
		/// Each maxX, maxY and maxZ group holds three components, a timestamp and an aligned flag.
		/// </summary>
		public double? maxXx { get; set; }
		public double? maxXy { get; set; }
		public double? maxXz { get; set; }
		public DateTime? maxXtimestamp { get; set; }
		public bool? maxXaligned { get; set; }
		public double? maxYx { get; set; }
		public double? maxYy { get; set; }
		public double? maxYz { get; set; }
		public DateTime? maxYtimestamp { get; set; }
		public bool? maxYaligned { get; set; }
		public double? maxZx { get; set; }
		public double? maxZy { get; set; }
		public double? maxZz { get; set; }
		public DateTime? maxZtimestamp { get; set; }
		public bool? maxZaligned { get; set; }
	}

	public class UCUserAccData
	{
		public double? x { get; set; }
		public double? y { get; set; }
		public double? z { get; set; }
		public DateTime? timestamp { get; set; }
		public bool? aligned { get; set; }

		/// <summary>
		/// norm and normxy are stored as received; nothing here computes them from x, y and z.
		/// </summary>
		public double? norm { get; set; }

		public double? normxy { get; set; }
	}
}
