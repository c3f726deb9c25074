/*
 * Shows a notification built from a title, content and an optional color string.
 */
namespace JallaTro.Abstract
{
    public interface INotificationManager
    {
        void ShowNotification(string title, string content,string color="");
    }
}
