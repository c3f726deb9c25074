/*
 * Map view options holding the style URL; the copy constructor accepts null and then leaves
 * StyleUrl null.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapViewOptions
    {
        public string StyleUrl { get; set; }

        public RMapViewOptions(string styleUrl)
        {
            StyleUrl = styleUrl;
        }

        public RMapViewOptions(RMapViewOptions options)
        {
            StyleUrl = options?.StyleUrl;
        }
    }
}
