using JallaTro.Resources;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Pages;
using System;
using System.Linq;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Item
{
    public class ItemCameraViewModel : ItemDescriptionViewModel<ContentEntry>
    {
        public virtual string Image
        {
            get
            {
                // Seconds and below are trimmed so the cache-busting value changes at most once a minute;
                // reads within the same minute return the same URL and the image is not refetched.
                var date = DateTime.Now;
                date = date.AddTicks(-(date.Ticks % TimeSpan.TicksPerMinute));
                // Appends with & when the URL already has a query string, otherwise starts one
                // with ?, so the timestamp never breaks an existing query.
                if (image.Contains("?"))
                    return image + "&dt=" + date.Ticks;
                else
                    return image + "?dt=" + date.Ticks;
            }
            set => Set(ref image, value);
        }
        protected string image = string.Empty;

        public ItemCameraViewModel()
        {
            // Milliseconds, so Refresh runs every 30 seconds and re-raises Image, which only
            // yields a new URL once the minute has rolled over.
            RefreshInterval = 30000;
        }

        public override void Refresh()
        {
            NotifyOfPropertyChange(() => Image);
            base.Refresh();
        }
    }
}
