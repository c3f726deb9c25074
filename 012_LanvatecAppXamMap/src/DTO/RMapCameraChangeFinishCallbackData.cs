namespace Lanvatec.AppXam.Map.DTO
{
    // Passed to RMapCameraChangeOptions.OnFinishCallback when a camera change ends.
    public class RMapCameraChangeFinishCallbackData
    {
    }
}
