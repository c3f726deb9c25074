namespace Lanvatec.AppXam.Map.DTO
{
    // Follow is the 2D follow mode and FollowWithHeading the 3D one.
    public enum RMapUserTrackingMode
    {
        None,
        Follow,
        FollowWithHeading,
        Follow2D = Follow,
        Follow3D = FollowWithHeading
    }
}
