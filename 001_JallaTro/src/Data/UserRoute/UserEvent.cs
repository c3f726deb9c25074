/*
 * Holds one event found along a user's route, along with an observable collection of the list
 * items built from such events. UserEvent raises change notifications through Caliburn.Micro's
 * Set, and Distance also refreshes the derived DistanceKm text. SetFrom copies another event and
 * works out the distance relative to a given route position. ToItem then turns the event into an
 * ItemDescriptionViewModel: the km distance is the title, the entry's description is the text, and
 * badges are added. UserEventCollection wraps those items under an Id, which is a new GUID unless
 * it is copied from another collection.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using JallaTro.Extensions;
using JallaTro.Resources;
using JallaTro.ViewModels.Item;
using Newtonsoft.Json;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Data.UserRoute
{
    public class UserEvent : PropertyChangedBase
    {
        /// <summary>
        /// NaN marks a position or distance that is not known yet. DistanceKm shows an empty string
        /// while Distance is NaN.
        /// </summary>
        private double routeStacionazaStart = double.NaN;
        private double distance = double.NaN;
        private bool roadClosed ;
        private string title;
        private string icon;
        private DateTime? validFrom;
        private DateTime? validTo;
        private DateTime? predvidenKonec;

        public double RouteStacionazaStart
        {
            get { return routeStacionazaStart; }
            set => Set(ref routeStacionazaStart, value);
        }

        public double Distance
        {
            get { return distance; }
            set
            {
                // Set returns true only when the value actually changed, so the dependent
                // DistanceKm notification fires only then.
                if (Set(ref distance, value))
                    NotifyOfPropertyChange(() => DistanceKm);
            }
        }

        public string DistanceKm
        {
            get
            {
                // Equals is used here instead of == because NaN == NaN is false, while
                // double.Equals treats NaN as equal to itself.
                if (Distance.Equals(double.NaN))
                    return "";

                // Converts metres to kilometres with two decimals in the current culture. For
                // example, 12345 becomes "12.35 km" (with the culture's own decimal separator).
                return string.Format("{0:N2} km", Distance/1000.0);
            }
            
        }

        public bool RoadClosed
        {
            get { return roadClosed; }
            set => Set(ref roadClosed, value);
        }

        public string Title
        {
            get { return title; }
            set => Set(ref title, value);
        }

        public string Icon
        {
            get { return icon; }
            set => Set(ref icon, value);
        }

        public DateTime? ValidFrom
        {
            get { return validFrom; }
            set => Set(ref validFrom, value);
        }

        public DateTime? ValidTo
        {
            get { return validTo; }
            set => Set(ref validTo, value);
        }

        public DateTime? PredvidenKonec
        {
            get { return predvidenKonec; }
            set => Set(ref predvidenKonec, value);
        }

        public ContentEntry ContentEntry { get; set; }

        public UserEvent()
        {
        }

        /// <summary>
        /// A null source leaves the new event with its defaults, so Distance and
        /// RouteStacionazaStart stay NaN.
        /// </summary>
        public UserEvent(UserEvent userEvent, double? routeStacionaza = null) : this()
        {
            if (userEvent == null)
                return;

            SetFrom(userEvent, routeStacionaza);
        }

        /// <summary>
        /// The source's ContentEntry must not be null, because its Description is read for Title.
        /// </summary>
        public void SetFrom(UserEvent userEvent, double? routeStacionaza = null)
        {
            if (routeStacionaza != null)
            {
                // The distance is measured from the given route position up to the event's start.
                // For example, a start of 5000 and a current position of 3200 give 1800, which
                // shows as "1.80 km". An event behind that position gives a negative value.
                Distance = userEvent.RouteStacionazaStart - (double) routeStacionaza;
            }
            else
            {
                // Without a reference position, the event's absolute route position is used as the
                // distance. The source's own Distance is used only when that position is unknown
                // (NaN).
                Distance = userEvent.RouteStacionazaStart.Equals(double.NaN)
                    ? userEvent.Distance
                    : userEvent.RouteStacionazaStart;
            }

            RouteStacionazaStart = userEvent.RouteStacionazaStart;
            RoadClosed = userEvent.RoadClosed;
            // Title is taken from the entry's Description, not from the source event's Title.
            Title = userEvent.ContentEntry.Description;
            Icon = userEvent.Icon;
            ValidFrom = userEvent.ValidFrom;
            ValidTo = userEvent.ValidTo;
            PredvidenKonec = userEvent.PredvidenKonec;

            ContentEntry = userEvent.ContentEntry;
        }

        public ItemDescriptionViewModel<UserEvent> ToItem()
        {
            // Resolves the shared ResourcesManager from Caliburn.Micro's IoC container to get the
            // colour used for the icon and title.
            var resourcesManager = IoC.Get<ResourcesManager>();

            var badges = new List<Badge>();
            if (PredvidenKonec.HasValue)
                badges.Add(PredvidenKonec.Value.GetPredvidenKonecBadge());

            var delayBadge = ContentEntry.GetDelayBadge();
            if (delayBadge != null)
                badges.Add(delayBadge);

            // Maps the Icon name to a built-in icon, using the given image name as the fallback
            // argument. If the mapping yields DtLabelNames.None, the raw Icon string is passed in
            // Icon instead; otherwise Icon is set to empty.
            var icon = Icon.ToDtIcon("icons_contentDogodki.png");

            return new ItemDescriptionViewModel<UserEvent>()
            {
                Id = ContentEntry?.Id,
                Data = this,
                DtIcon = icon,
                DtIconColor = resourcesManager.ColorSYRETECBlue,
                Icon = icon == DtLabelNames.None ? Icon : string.Empty,

                // Title
                Title = DistanceKm,
                TitleColor = resourcesManager.ColorSYRETECBlue,
                TitleFontAttributes = FontAttributes.Bold,
                TitleSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                TitleRowHeight = 40, 

                // Description
                Description = Title,

                Badges = badges,
                BadgePositioning = BadgePositioning.LeftOfTitle,
                BadgeWidth = 100,

                Padding = new Thickness(0, 5),

                ShowRightArrow = false
            };
        }
    }

    public class UserEventCollection : System.Collections.ObjectModel.ObservableCollection<ItemDescriptionViewModel<UserEvent>>
    {
        public string Id { get; set; }

        public UserEventCollection()
        {
            Id = Guid.NewGuid().ToString();
        }

        public UserEventCollection(IEnumerable<ItemDescriptionViewModel<UserEvent>> events) : this()
        {
            foreach (var @event in events)
                Add(@event);
        }

        /// <summary>
        /// Copies the source's items and then replaces the new GUID with the source's Id, so both
        /// collections share one identity. The item view models themselves are the same references.
        /// </summary>
        public UserEventCollection(UserEventCollection coll) : this(coll.Items)
        {
            Id = coll.Id;
        }
    }
}
