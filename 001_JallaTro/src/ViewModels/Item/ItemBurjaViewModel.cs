/*
 * List item for a Burja content entry that exposes a chart image built from a settings URL and the
 * entry Id, plus one badge. Refresh raises a change notification for the chart and recomputes the
 * badge.
 */
using System;
using JallaTro.Data.Types;
using JallaTro.Settings;
using Lanvatec.AppXam.Pages;
using Caliburn.Micro;
using Xamarin.Forms;
using System.Linq;

namespace JallaTro.ViewModels.Item
{
    public class ItemBurjaViewModel : ItemViewModel<ContentEntry>
    {
        public ImageSource ChartImageSource
        {
            get
            {
                var _settings = IoC.Get<Settings.Settings>();
                // Integer division gives whole minutes since the Unix epoch. For example,
                // 1,700,000,059 s becomes 28,333,334, so the dt parameter and the URI change at
                // most once a minute.
                long minute = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 60;
                return ImageSource.FromUri(new Uri($"{_settings.BurjaArchiveUrl}?groupKey={Data.Id}&dt={minute}"));
            }
        }

        private Badge _badge;
        public Badge Badge
        {
            get { return _badge; }
            set { Set(ref _badge, value); }
        }

        public ItemBurjaViewModel()
        {
            RefreshInterval = 60000;
        }

        public override void Refresh()
        {
            NotifyOfPropertyChange(() => ChartImageSource);
            // FirstOrDefault keeps only the first badge and yields null when GetBadges returns
            // none. BindedData that is not a Feature<Burja> reaches GetBadges as null.
            Badge = Burja.GetBadges(Data.BindedData as Lanvatec.Owin.Common.GeoJSON.Feature<Burja>).FirstOrDefault();
            base .Refresh();
        }
    }
}
