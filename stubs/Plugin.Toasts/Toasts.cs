// Stand-in for Toasts.Forms.Plugin: the notificator contract and its options; the platform (or the host) shows them.
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    public interface IToastNotificator
    {
        Task<INotificationResult> Notify(INotificationOptions options);
    }

    public interface INotificationOptions
    {
    }

    public class NotificationOptions : INotificationOptions
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool ClearFromHistory { get; set; }

        public AndroidOptions AndroidOptions { get; set; }
    }

    public class AndroidOptions
    {
        /// <summary>Accent colour, e.g. "#FF0000".</summary>
        public string HexColor { get; set; }
    }

    public interface INotificationResult
    {
    }
}
