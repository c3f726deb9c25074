/*
 * Holds a list of map entries shown one at a time in a map info overlay, and keeps the header
 * fields in step with the entry in focus. Assigning Parameter makes the first entry Current,
 * restarts the refresh timer and focuses index 0. Setting FocusedPosition then copies that entry's
 * title and icon, builds the subtitle from an expected end on Dogodki or Delo features, and raises
 * DetailedEntryChanged. While the timer runs, each camera item in the list is refreshed every 30
 * seconds, and deactivation stops and disposes the timer for good.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using JallaTro.Data.Types;
using Lanvatec.Owin.Common.GeoJSON;
using Caliburn.Micro;
using JallaTro.Abstract;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Pages.Attributes;
using System.Linq;
using JallaTro.EventAggregatorMessage;
using JallaTro.Service;
using JallaTro.ViewModels.Item;

namespace JallaTro.ViewModels.Other
{
    public class MapDetailViewModel : RScreen, IMapInfoOverlayContent
    {
        /// <summary>
        /// Created disabled in the constructor, it only starts ticking once Parameter is assigned.
        /// It is null after OnDeactivate, so later assignments no longer start it.
        /// </summary>
        private Timer refreshTimer;
		/// <summary>
		/// In milliseconds, used as both the first delay and the period. Each assignment of
		/// Parameter restarts the countdown, so the first refresh comes a full 30 seconds later.
		/// </summary>
		private int RefreshTimerInterval => 30000;

        private ObservableCollection<IItem<ContentEntry>> parameter = new ObservableCollection<IItem<ContentEntry>>();
        public ObservableCollection<IItem<ContentEntry>> Parameter
        {
            get => parameter;
            set
            {
                this.Set(ref parameter, value);
                if (value != null && value.Count > 0)
                {
                    Current = value.First();
                }

                if (refreshTimer != null)
                {
                    refreshTimer.Change(RefreshTimerInterval, RefreshTimerInterval);
                }
                // Runs after Current and the timer are updated and indexes Parameter[0], so the
                // assigned list must hold at least one entry.
                FocusedPosition = 0;
            }
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Icon { get; set; }
        public DtLabelNames TitleIcon { get; set; }
        public bool IsLoading { get; set; } = false;
        public bool HasSizeLimit => true;

        /// <summary>
        /// Starts with an empty handler, so the invoke below always has a target even when nothing
        /// has subscribed.
        /// </summary>
        public event EventHandler<int> DetailedEntryChanged = new EventHandler<int>((a, b) => { });

        private int focusedPosition;
        public int FocusedPosition
        {
            get
            {
                return this.focusedPosition;
            }
            set
            {
                this.Set(ref this.focusedPosition, value);
                var item = this.Parameter[value];
                this.Title = item.Title;
                this.TitleIcon = item.DtIcon;
                // Icon is set only when there is no DtIcon (DT_none): the item's Icon, or
                // IconFallback when Icon is blank. With any other DtIcon it is cleared to null.
                this.Icon = item.DtIcon == DtLabelNames.DT_none ? string.IsNullOrWhiteSpace(item.Icon) ? item.IconFallback : item.Icon : null;
                // Both feature kinds are read through the Dogodki type. Any other bound data
                // leaves data null, which makes the subtitle empty.
                Dogodki data = null;
                if (item.Data.BindedData is Feature<Dogodki> eventFeature)
                {
                    data = eventFeature.properties;
                }
                else if (item.Data.BindedData is Feature<Delo> workFeature)
                {
                    data = workFeature.properties;
                }

                if (data != null && data.PredvidenKonec.HasValue)
                {
                    // Day, month and year without leading zeros, joined by a dot and a space.
                    Subtitle = $"{data.PredvidenKonec.Value.Day}. {data.PredvidenKonec.Value.Month}. {data.PredvidenKonec.Value.Year}";
                }
                else
                {
                    Subtitle = string.Empty;
                }

                DetailedEntryChanged?.Invoke(this, FocusedPosition);
            }
        }

        bool isSwipable()
        {
            // False only with exactly one entry; an empty list still reports true.
            if (Parameter.Count == 1)
                return false;

            return true;
        }

        public bool SwipeEnabled => isSwipable();

        private IItem<ContentEntry> current;
        public IItem<ContentEntry> Current
        {
            get => current;
            set
            {
                this.Set(ref current, value);
            }
        }

        public MapDetailViewModel(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
            // A due time and period of -1 (Timeout.Infinite) create the timer stopped. The state
            // argument is this instance, but RefreshEntries does not use it.
            refreshTimer = new Timer(RefreshEntries, this, -1, -1);
        }

        /// <summary>
        /// Runs on a thread-pool thread on each timer tick. Only ItemCameraViewModel entries are
        /// refreshed, and other item kinds are skipped.
        /// </summary>
        void RefreshEntries(object sender)
        {
            if (Parameter != null)
            {
                foreach (var m in Parameter)
                {
                    if (m is ItemCameraViewModel itemCamera)
                    {
                        itemCamera.Refresh();
                    }
                }
            }
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            try
            {
                if (refreshTimer != null)
                {
                    // Stops further ticks before disposing. Errors here are logged, so they cannot
                    // break deactivation.
                    refreshTimer.Change(-1, -1);
                    refreshTimer.Dispose();
                    refreshTimer = null;
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }
    }
}
