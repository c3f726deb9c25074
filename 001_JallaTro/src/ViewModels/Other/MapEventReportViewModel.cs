/*
 * Drives the event-reporting overlay, where the user picks one of four report kinds, then a road
 * direction, then taps report. State lives in selectedItem, selectedDirection and
 * canSelectDirection, and the view sees it only through opacities: 1.0 for the chosen element, 0.5
 * for one that can be chosen, 0.25 for one that is dimmed or not yet usable. Choosing a kind dims
 * the others and defaults the direction to Mine, and clearing it restores all kinds and resets the
 * direction. Choosing a kind, and any direction tap while a kind is selected, publishes
 * MessageReportEventActionTaken. Reporting publishes an overlay change, then passes the chosen
 * item and direction to MapEventReportService.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Localization.Manager;
using JallaTro.Service;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Pages.Attributes;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace JallaTro.ViewModels.Other
{
    [IgnoreRScreenMetrics]
    public class MapEventReportViewModel : RScreen
    {
        private readonly MapEventReportService _mapEventReportService;
        
        private double OpacitySelected => 1.0;
        private double OpacityAvailable => 0.5;
        private double OpacityDisabled => 0.25;
        
        private double oppositeDirectionOpacity;
        public double OppositeDirectionOpacity
        {
            get => oppositeDirectionOpacity;
            set => this.Set(ref oppositeDirectionOpacity, value);
        }

        private double myDirectionOpacity;
        public double MyDirectionOpacity
        {
            get => myDirectionOpacity;
            set => this.Set(ref myDirectionOpacity, value);
        }
        
        private double reportOpacity;
        public double ReportOpacity
        {
            get => reportOpacity;
            set => this.Set(ref reportOpacity, value);
        }

        private MapEventReportItem reportTrafficJamItem;
        public MapEventReportItem ReportTrafficJamItem
        {
            get => reportTrafficJamItem;
            set => this.Set(ref reportTrafficJamItem, value);
        }
        
        private MapEventReportItem reportIncidentItem;
        public MapEventReportItem ReportIncidentItem
        {
            get => reportIncidentItem;
            set => this.Set(ref reportIncidentItem, value);
        }

        private MapEventReportItem reportObstructionItem;
        public MapEventReportItem ReportObstructionItem
        {
            get => reportObstructionItem;
            set => this.Set(ref reportObstructionItem, value);
        }

        private MapEventReportItem reportVisibilityItem;
        public MapEventReportItem ReportVisibilityItem
        {
            get => reportVisibilityItem;
            set => this.Set(ref reportVisibilityItem, value);
        }

        /// <summary>
        /// Each read of these command properties builds a new Command. This one opens the phone
        /// dialer with a fixed number.
        /// </summary>
        public ICommand MapEventReportCallCommand => new Command(() =>
        {
            PhoneDialer.Open("+38615550100");
        });
        
        /// <summary>
        /// The tap parameter must be a MapEventReportItem. Anything else becomes null, which clears
        /// the selection through the setter.
        /// </summary>
        public ICommand MapEventReportTapCommand => new Command(par =>
        {
            SelectedItem = par as MapEventReportItem;
        });

        public ICommand OppositeDirectionTapCommand => new Command(() =>
        {
            SelectDirection(ReportRoadDirection.Opposite);
        });

        public ICommand MyDirectionTapCommand => new Command(() =>
        {
            SelectDirection(ReportRoadDirection.Mine);
        });

        /// <summary>
        /// Does nothing until both a kind and a direction are chosen. The overlay change is
        /// published before the service call is awaited, so it has already gone out whatever the
        /// call does.
        /// </summary>
        public ICommand ReportTapCommand => new Command(async () =>
        {
            if (selectedItem != null && selectedDirection != ReportRoadDirection.None)
            {
                _eventAggregator.PublishOnBackgroundThread(new MessageOverlayContentChange(OverlayType.ReportEvent, null));
                await _mapEventReportService.ReportMapEvent(selectedItem, selectedDirection);
            }
        });

        private MapEventReportItem selectedItem;
        public MapEventReportItem SelectedItem
        {
            get => selectedItem;
            set
            {
                // Set returns false when the same item is assigned again, so a repeated tap on the
                // selected kind changes nothing and publishes nothing.
                if (this.Set(ref selectedItem, value))
                {
                    selectedItem = value;
                    // Must be set before the SelectDirection calls below. While it is false,
                    // SelectDirection ignores Mine and Opposite and skips publishing its message.
                    canSelectDirection = value != null;
                    if (value != null)
                    {
                        foreach (var item in GetAllBut(value))
                            item.Opacity = OpacityDisabled;
                        value.Opacity = OpacitySelected;
                        
                        _eventAggregator.PublishOnBackgroundThread(new MessageReportEventActionTaken());
                        // A direction already chosen is kept when switching kinds; only a fresh
                        // selection gets Mine. Example: with nothing chosen, tapping a kind puts
                        // it at 1.0 and the other three at 0.25. My direction and Report go to 1.0
                        // and Opposite to 0.5. Two action messages are published, one above and
                        // one in SelectDirection.
                        if (selectedDirection == ReportRoadDirection.None)
                        {
                            SelectDirection(ReportRoadDirection.Mine);
                        }
                    }
                    else
                    {
                        foreach (var item in GetAll())
                            item.Opacity = OpacityAvailable;
                        // canSelectDirection is already false here, so this call takes only the
                        // None branch and publishes nothing.
                        SelectDirection(ReportRoadDirection.None);
                    }
                }
            }
        }
        
        private ReportRoadDirection selectedDirection = ReportRoadDirection.None;
        private bool canSelectDirection;
        
        public MapEventReportViewModel(IEventAggregator eventAggregator, MapEventReportService mapEventReportService) : base(eventAggregator)
        {
            _mapEventReportService = mapEventReportService;
            // Every kind starts at OpacityAvailable. The remaining arguments are two image names
            // and a fixed key string for each kind.
            ReportTrafficJamItem = new MapEventReportItem(LocalizationManager.Localize("MapEvent_Kolona"), OpacityAvailable, "big_kolona_B.png", "big_kolona_W.png", "zastoj");
            ReportIncidentItem = new MapEventReportItem(LocalizationManager.Localize("MapEvent_Nesreca"), OpacityAvailable, "big_nesreca_B.png", "big_nesreca_W.png", "nesreca");
            ReportObstructionItem = new MapEventReportItem(LocalizationManager.Localize("MapEvent_Ovira"), OpacityAvailable, "big_ovira_B.png", "big_ovira_W.png", "ovira");
            ReportVisibilityItem = new MapEventReportItem(LocalizationManager.Localize("MapEvent_Vidljivost"), OpacityAvailable, "big_vidljivost_B.png", "big_vidljivost_W.png", "vidljivost");
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Each activation resets the direction and dims the report button. The chosen kind and
            // the opacities of the kinds are left as they were.
            SelectDirection(ReportRoadDirection.None);
            ReportOpacity = OpacityDisabled;
        }

        private IList<MapEventReportItem> GetAll()
        {
            // Builds a new list on each call, so GetAllBut can remove from it without touching the
            // stored items.
            return new List<MapEventReportItem>{ReportTrafficJamItem, ReportIncidentItem, ReportObstructionItem, ReportVisibilityItem};
        }
        
        private IList<MapEventReportItem> GetAllBut(MapEventReportItem item)
        {
            var items = GetAll();
            items.Remove(item);
            return items;
        }

        /// <summary>
        /// Mine and Opposite only apply while a kind is selected, so tapping either before that
        /// changes nothing. None always applies and dims both directions and the report button to
        /// 0.25.
        /// </summary>
        private void SelectDirection(ReportRoadDirection direction)
        {
            // Published on every call while a kind is selected, including a repeat of the current
            // direction and None.
            if (canSelectDirection)
            {
                _eventAggregator.PublishOnBackgroundThread(new MessageReportEventActionTaken());
            }
            
            if (direction == ReportRoadDirection.Mine && canSelectDirection)
            {
                MyDirectionOpacity = OpacitySelected;
                OppositeDirectionOpacity = OpacityAvailable;
                ReportOpacity = OpacitySelected;
                selectedDirection = ReportRoadDirection.Mine;
            }
            else if (direction == ReportRoadDirection.Opposite && canSelectDirection)
            {
                MyDirectionOpacity = OpacityAvailable;
                OppositeDirectionOpacity = OpacitySelected;
                ReportOpacity = OpacitySelected;
                selectedDirection = ReportRoadDirection.Opposite;
            }
            else if (direction == ReportRoadDirection.None)
            {
                MyDirectionOpacity = OpacityDisabled;
                OppositeDirectionOpacity = OpacityDisabled;
                ReportOpacity = OpacityDisabled;
                selectedDirection = ReportRoadDirection.None;
            }
        }
    }
}
