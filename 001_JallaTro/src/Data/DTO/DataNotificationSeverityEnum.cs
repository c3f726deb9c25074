/*
 * Notification severity levels numbered zero to two: Info, Warning, Critical.
 */
namespace JallaTro.Data.DTO
{
    public enum DataNotificationSeverityEnum
    {
        Info,
        Warning,
        Critical
    }
}
