/*
 * Camera change options for a rotation; it adds nothing to its base.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapRotateOptions : RMapCameraChangeOptions
    {
    }
}
