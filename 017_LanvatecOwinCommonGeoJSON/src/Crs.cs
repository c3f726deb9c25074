/*
 * Describes a GeoJSON named coordinate reference system whose constructors default the type to
 * "name" and the name to "EPSG:4326".
 */
namespace Lanvatec.Owin.Common.GeoJSON
{
    public class Crs
    {
        public string type { get; set; }
        public CrsProperties properties { get; set; }

        public Crs()
        {
            type = "name";
            properties = new CrsProperties();
        }
    }

    public class CrsProperties
    {
        public string name { get; set; }

        public CrsProperties()
        {
            name = "EPSG:4326";
        }
    }

}
