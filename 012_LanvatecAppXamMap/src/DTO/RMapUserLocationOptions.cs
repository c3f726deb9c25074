namespace Lanvatec.AppXam.Map.DTO
{
    // Look of the user location marker; the platform renderer reads it.
    public class RMapUserLocationOptions
    {
    }
}
