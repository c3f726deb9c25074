/*
 * Describes a paged query response as a GeoJSON feature collection. Each feature carries
 * GCFeatureProperties, and the collection carries paging, language and content-name details.
 * Feature properties may hold nested road (Cesta) and Ad records, which share the geometry-related
 * fields ftype, descr, bvx, bvy, bvr and dist. The road record also adds section, road and
 * category fields.
 */
using System.Linq;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.DTO
{
	public class GCResponseProperties
	{
		public string Language { get; set; }
		public string HumanContentName { get; set; }
		public bool HasMorePages { get; set; }
		public int CurrentPage { get; set; }
		public int PageSize { get; set; }
		public string ContentName { get; set; }
		public int ModelVersion { get; set; }
	}

	public class GCFeatureProperties
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public string Icon { get; set; }
		public string Id { get; set; }
		public string ContentName { get; set; }
		public double[] IconAnchor { get; set; }
		public bool? IsFromXY { get; set; }
		public string Odsek { get; set; }
		public double? Stacionaza { get; set; }
		public GCFeaturePropertiesCesta Cesta { get; set; }
		public GCFeaturePropertiesAd Ad { get; set; }

		/// <summary>
		/// The copy is shallow except for IconAnchor. The anchor array is duplicated with ToArray,
		/// so editing the clone's anchor leaves the original alone. Cesta and Ad stay shared
		/// references, so changing one of them changes it for both objects.
		/// </summary>
		public GCFeatureProperties Clone()
		{
			return new GCFeatureProperties
			{
				Title = Title,
				Description = Description,
				Icon = Icon,
				Id = Id,
				ContentName = ContentName,
				IconAnchor = IconAnchor?.ToArray(),
				IsFromXY = IsFromXY,
				Odsek = Odsek,
				Stacionaza = Stacionaza,
				Cesta = Cesta, 
				Ad = Ad
			};
		}

		/// <summary>
		/// Falls back to Title when Description is null, empty or whitespace only. For example, a
		/// Description of "  " returns Title, and the result is null if Title is also null.
		/// </summary>
		public string GetDescription()
		{
			if (!string.IsNullOrWhiteSpace(Description))
			{
				return Description;
			}
			return Title;
		}
	}

	public class GCFeaturePropertiesCesta
	{
		public string ftype { get; set; }
		public string descr { get; set; }
		public double? bvx { get; set; }
		public double? bvy { get; set; }
		public double? bvr { get; set; }
		public double? dist { get; set; }
		public string ds_field { get; set; }
		public double? ds_at { get; set; }
		public string odsek { get; set; }
		public string cesta { get; set; }
		public string kategorija { get; set; }
	}

	public class GCFeaturePropertiesAd
	{
		public string ftype { get; set; }
		public string descr { get; set; }
		public double? bvx { get; set; }
		public double? bvy { get; set; }
		public double? bvr { get; set; }
		public double? dist { get; set; }
	}

	public class GCResponse : FeatureCollection<GCFeatureProperties, GCResponseProperties>
	{
		public GCResponse() : base()
		{
		}
	}
}
