/*
 * Settable title, subtitle, icon, title icon and loading flag, plus a read-only size-limit flag,
 * for map info overlay content.
 */
using Lanvatec.AppXam.Controls;

namespace JallaTro.ViewModels
{
    public interface IMapInfoOverlayContent
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string Icon { get; set; }

        public DtLabelNames TitleIcon { get; set; }

        public bool IsLoading { get; set; }

        public bool HasSizeLimit { get; }
    }
}
