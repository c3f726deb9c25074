/*
 * Builds a paged query request whose defaults ask for page 0 with 10 results, model version 1,
 * input coordinates in EPSG:4326 and output in EPSG:3912.
 */
using Newtonsoft.Json;

namespace JallaTro.Data.DTO
{
	public class GCRequest
	{
		public GCRequest()
		{
			pageSize = 10;
			page = 0;
			ModelVersion = 1;
			InCrs = "EPSG:4326";
			OutCrs = "EPSG:3912";
		}
		public string query { get; set; }
		public int pageSize { get; set; }
		public int page { get; set; }
		public string dataSource { get; set; }
		public int ModelVersion { get; set; }
		public double? dist { get; set; }
		public double? x { get; set; }
		public double? y { get; set; }
		public string InCrs { get; set; }
		public string OutCrs { get; set; }
	}
}
