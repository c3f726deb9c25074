/*
 * Properties of a single report, registered under the porocilo data type and deserialized as a
 * feature collection. GetDataPorocilo reads the first feature's properties. IsEmpty flags a report
 * whose description is missing or is an empty div. Each named section has a title, a content
 * string and a nullable sort value.
 */
using JallaTro.ViewModels;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.Owin.Common.GeoJSON;
using System;
using System.Linq;

namespace JallaTro.Data.Types
{
	[Aggregator(dataType: "porocilo", isCached: true, dbSave: false, report: true, DeserializeType = typeof(FeatureCollection<Porocilo, FeatureCollectionProperties>))]
	public class Porocilo: GenericData
	{
		public static FeatureCollection<Porocilo, FeatureCollectionProperties> GetData(object data)
		{
			return data as FeatureCollection<Porocilo, FeatureCollectionProperties>;
		}

		public static Porocilo GetDataPorocilo(object data)
		{
			var collection = Porocilo.GetData(data);

			// The null-conditional chain gives null for wrong-typed data, null features or an
			// empty feature list; features after the first are ignored.
			return collection?.features?.FirstOrDefault()?.properties;
		}

		public bool? IsEmpty()
		{
			// Never returns null despite bool?. Only the exact markup "<div></div>" counts as
			// empty, so a div holding only whitespace does not.
			return String.IsNullOrEmpty(this.Description) || this.Description.Equals("<div></div>");
		}

		public string GovorecPath { get; set; }

		public string GovorecPathFemale { get; set; }

		public string ShortGovorecPath { get; set; }

		public bool? AutoRead { get; set; }

		public string OpisA { get; set; }

		public string TitlePomembnoSLO { get; set; }
		public string ContentPomembnoSLO { get; set; }
		public int? SortPomembnoSLO { get; set; }

		public string TitleNesreceSLO { get; set; }
		public string ContentNesreceSLO { get; set; }
		public int? SortNesreceSLO { get; set; }

		public string TitleZastojiSLO { get; set; }
		public string ContentZastojiSLO { get; set; }
		public int? SortZastojiSLO { get; set; }

		public string TitleVremeSLO { get; set; }
		public string ContentVremeSLO { get; set; }
		public int? SortVremeSLO { get; set; }

		public string TitleOvireSLO { get; set; }
		public string ContentOvireSLO { get; set; }
		public int? SortOvireSLO { get; set; }

		public string TitleDeloNaCestiSLO { get; set; }
		public string ContentDeloNaCestiSLO { get; set; }
		public int? SortDeloNaCestiSLO { get; set; }

		public string TitleOpozorilaSLO { get; set; }
		public string ContentOpozorilaSLO { get; set; }
		public int? SortOpozorilaSLO { get; set; }

		public string TitleMednarodneInformacijeSLO { get; set; }
		public string ContentMednarodneInformacijeSLO { get; set; }
		public int? SortMednarodneInformacijeSLO { get; set; }

		public string TitleSplosnoSLO { get; set; }
		public string ContentSplosnoSLO { get; set; }
		public int? SortSplosnoSLO { get; set; }

	}
}
