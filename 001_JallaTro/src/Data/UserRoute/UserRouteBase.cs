/*
 * Places road events onto a user's route and keeps a distance-sorted display list of them.
 * LoadEvents turns each content entry into a UserEvent. It maps the entry's road section and
 * stationing, or its linear fragments, onto the route's road segments to get a position along the
 * route. The result replaces allEvents, and entries that were not present before go to newEvents.
 * UpdateObservableCollection then recomputes distances from an optional current route position and
 * rebuilds or reorders _events only when its membership or order has changed. Across these steps,
 * events are matched by a key made of the content id and the route position to two decimals.
 */
namespace JallaTro.Data.UserRoute
{
    using JallaTro.Service;
    using JallaTro.ViewModels.Item;
    using NLog;
    using Lanvatec.Owin.Common.GeoJSON;
    using System.Collections.Generic;
    using System.Linq;
    using Lanvatec.AppXam.Pages;
    using System;
    using JallaTro.Data.Types;
    using JallaTro.Data.DTO.Routing;
    using Newtonsoft.Json;

    public abstract class UserRouteBase
    {
        public abstract string Projection { get; }

        public abstract void LoadEvents(IEnumerable<ContentEntry> entrys);

        /// <summary>Gets or sets the identifier.</summary>
        /// <value>The identifier.</value>
        public string Id { get; set; } = Guid.NewGuid().ToString();

        /// <summary>Gets or sets the profile.</summary>
        /// <value>The profile.</value>
        public string Profile { get; set; } = RouteProfile.Fastest;

        /// <summary>Gets or sets the title.</summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>Gets or sets the last modified.</summary>
        /// <value>The last modified.</value>
        public DateTime? LastModified { get; set; }

        /// <summary>Gets the events.</summary>
        /// <value>The events.</value>
        [JsonIgnore()]
        public UserEventCollection Events { get { return new UserEventCollection(_events); } }

        /// <summary>
        /// Backing list for Events. The methods below replace it with a new collection rather than
        /// adding or removing items.
        /// </summary>
        private UserEventCollection _events = new UserEventCollection();

        /// <summary>
        /// Set by UpdateObservableCollection to the entries of newEvents whose Distance is not
        /// negative.
        /// </summary>
        [JsonIgnore()] 
        public List<UserEvent> NewEvents { get; set; }

        /// <summary>
        /// True when any displayed item's data has RoadClosed set, and false when the list is
        /// empty.
        /// </summary>
        [JsonIgnore()]
        public bool IsRoadClosed { get { if (_events != null && _events.Count > 0) return _events.Any(x => x.Data.RoadClosed); return false; } }

        public bool IsDetour { get; set; }

        public UserRouteBase()
        {
            LastModified = DateTime.UtcNow;
        }

        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Every event placed by the last LoadEvents call, with duplicates removed and ordered by
        /// route position.
        /// </summary>
        protected List<UserEvent> allEvents = new List<UserEvent>();
        /// <summary>
        /// Events from the last load whose key was absent from the previous allEvents, plus
        /// IsZastoj entries.
        /// </summary>
        protected List<UserEvent> newEvents = new List<UserEvent>();

        public void LoadEvents(IEnumerable<ContentEntry> entrys, List<LoadEventsRoutingFeature> routing)
        {
            // Segments are scanned in route order, so the first segment that matches gives the
            // earliest place on the route that the event touches.
            var orderedRout = routing.OrderBy(x => x.RouteStacionazaStart).ToList();
            var newEv = entrys.Select(x =>
            {
                GenericData eventItem = null;

                // Takes the properties of whichever of the three feature types the bound data is.
                if (x.BindedData is Feature<Dogodki> feature)
                {
                    eventItem = feature.properties;
                }
                if (x.BindedData is Feature<Delo> featureDelo)
                {
                    eventItem = featureDelo.properties;
                }
                if (x.BindedData is Feature<GenericData> featureGeneric)
                {
                    eventItem = featureGeneric.properties;
                }

                // Events with no road section or no stationing are dropped, even if they carry
                // fragments.
                if (string.IsNullOrWhiteSpace(eventItem.Odsek) || !eventItem.Stacionaza.HasValue) return null;

                double? stac = null;

                LinearFragmentsDTO frag = null;

                // Fragment JSON that cannot be parsed is logged and treated as absent, so the
                // event falls back to its single stationing.
                try
                {
                    if (!string.IsNullOrWhiteSpace(eventItem.LinearFragments))
                    {
                        frag = JsonConvert.DeserializeObject<LinearFragmentsDTO>(eventItem.LinearFragments);
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "Cannot parse linear fragments for event " + eventItem.Id);
                }

                if (frag == null || !(frag.frags?.Any() == true))
                {
                    frag = null;
                }

                foreach (var rout in orderedRout)
                {
                    if (frag == null)
                    {
                        if (rout.Odsek == eventItem.Odsek)
                        {
                            // A segment running with road stationing accepts a direction of zero
                            // or above, and one running against it accepts zero or below. So zero
                            // matches both kinds of segment, and a missing direction matches
                            // neither.
                            if ((rout.StacFrom <= eventItem.Stacionaza.Value && eventItem.Stacionaza.Value <= rout.StacTo && eventItem.SmerStacionaza.HasValue && eventItem.SmerStacionaza >= 0)
                            || (rout.StacTo <= eventItem.Stacionaza.Value && eventItem.Stacionaza.Value <= rout.StacFrom && eventItem.SmerStacionaza.HasValue && eventItem.SmerStacionaza <= 0))
                            {
                                // The offset is counted from StacFrom in the direction driven,
                                // so with StacFrom 500, StacTo 200, route start 1000 and event at
                                // 300 the result is 1000 + (500 - 300) = 1200.
                                stac = rout.RouteStacionazaStart + ((rout.StacTo > rout.StacFrom) ? (eventItem.Stacionaza.Value - rout.StacFrom) : (rout.StacFrom - eventItem.Stacionaza.Value));
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Keeps complete fragments on this segment's road, then filters them by
                        // direction and by overlap, and converts each one to a route position.
                        var stacs = frag.frags.Where(x1 => !string.IsNullOrWhiteSpace(x1.road) && x1.from.HasValue && x1.to.HasValue).Where(x2 => x2.road == rout.Odsek).Where(x3 =>
                        {
                            // The service area's direction takes precedence over the event's own
                            // direction. If both are null, every fragment is rejected.
                            int? dirSmer = (eventItem?.ServiceArea?.properties?.Direction != null) ? eventItem?.ServiceArea?.properties?.Direction : eventItem?.SmerStacionaza;

                            // A positive direction needs the fragment to run the same way as the
                            // segment, and a negative one needs it to run the opposite way.
                            if (dirSmer == 0 ||
                                (x3.to > x3.from && rout.StacTo > rout.StacFrom && dirSmer > 0) ||
                                (x3.from > x3.to && rout.StacFrom > rout.StacTo && dirSmer > 0) ||
                                (x3.to > x3.from && rout.StacTo < rout.StacFrom && dirSmer < 0) ||
                               (x3.from > x3.to && rout.StacFrom < rout.StacTo && dirSmer < 0))
                            {
                                return true;
                            }

                            return false;
                        }).Where(x4 =>
                        {
                            // The test below reduces to xMin < rMax && xMax > rMin, which is a
                            // strict overlap, so a fragment that only touches a segment end is
                            // dropped.
                            var xMin = Math.Min(x4.from.GetValueOrDefault(), x4.to.GetValueOrDefault());
                            var xMax = Math.Max(x4.from.GetValueOrDefault(), x4.to.GetValueOrDefault());

                            var rMin = Math.Min(rout.StacFrom, rout.StacTo);
                            var rMax = Math.Max(rout.StacTo, rout.StacFrom);

                            // The fragment's nearer end is clamped into the segment and measured
                            // from StacFrom. For a segment from 100 to 600 starting at route
                            // position 2000, a fragment from 250 to 400 gives 2150, and one from
                            // 50 to 300 gives 2000.
                            return (xMin < rMin || xMin < rMax) && (xMax > rMin || xMax > rMax);
                        }).Select(x5 => rout.StacFrom < rout.StacTo ?
                        rout.RouteStacionazaStart + (Math.Max(rout.StacFrom, Math.Min(x5.from.Value, x5.to.Value)) - rout.StacFrom) :
                        rout.RouteStacionazaStart + (rout.StacFrom - Math.Min(rout.StacFrom, Math.Max(x5.from.Value, x5.to.Value)))).ToList();

                        if (stacs.Any())
                        {
                            // The earliest position among this segment's fragments is used, and
                            // later segments are not examined.
                            stac = stacs.Min();
                            break;
                        }
                    }
                }

                if (!stac.HasValue) return null;

                // Distance starts out equal to the route position, and UpdateObservableCollection
                // later passes it through SetFrom.
                var result = new UserEvent
                {
                    ContentEntry = x,
                    Icon = x.ImagePath,
                    RoadClosed = eventItem.IsRoadClosed == true,
                    Title = eventItem.Title,
                    Distance = stac.Value,
                    RouteStacionazaStart = stac.Value
                };

                return result;
            }).Where(x => x != null).ToList();

            // Events with the same content id at the same two-decimal route position collapse into
            // the first one, which keeps the dictionary keys unique.
            var newEvCol = newEv.GroupBy(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart:F2}").Select(x => x.First()).ToList().ToDictionary(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart:F2}");

            // The previous load, keyed the same way. Its keys are unique because it was built from
            // the deduplicated dictionary.
            var oldItem = allEvents.ToDictionary(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart:F2}");

            newEvents = newEvCol
                .Where(x => !oldItem.ContainsKey(x.Key) || ((x.Value.ContentEntry.BindedData as Feature<Dogodki>)?.properties.IsZastoj == true)) //Skip already existing events, except zastoji
                .Select(x => x.Value).OrderBy(x => x.RouteStacionazaStart).ThenByDescending(x => x.ValidFrom).ToList();

            // Replaces the previous set entirely, so events missing from this load disappear.
            allEvents = newEvCol.Select(x => x.Value).OrderBy(x => x.RouteStacionazaStart).ThenByDescending(x => x.ValidFrom).ToList();

            UpdateObservableCollection();
        }

        public void RefreshEventItems()
        {
            // Rebuilds every display item from its data through ToItem and keeps the collection
            // Id.
            _events = new UserEventCollection(_events.ToList().Select(x => x.Data.ToItem())) { Id = _events.Id };
        }

        public void UpdateObservableCollection(double? routeStacionaza = null)
        {
            try
            {
                // Each event is passed through SetFrom before the filters below, because they read
                // Distance.
                allEvents.ForEach(x =>
                {
                    x.SetFrom(x, routeStacionaza);
                });

                NewEvents = newEvents.Where(x => x.Distance >= 0).ToList();

                var ev = Events.ToDictionary(x => $"{x.Data.ContentEntry.Id}.{x.Data.RouteStacionazaStart:F2}");
                var evNew = allEvents.Where(x => x.Distance >= 0).ToDictionary(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart:F2}");

                // The collection is rebuilt only if a displayed key has dropped out or a visible
                // key is new. Otherwise the existing items are kept.
                var updateEvent = ev.Where(x => !evNew.ContainsKey(x.Key)).Any();
                var addEvent = evNew.Where(x => !ev.ContainsKey(x.Key)).Any();

                if (updateEvent || addEvent)
                {
                    _events = new UserEventCollection(evNew.Select(x => x.Value).OrderBy(x => x.Distance).ThenByDescending(x => x.ValidFrom).Select(x => x.ToItem()));
                }

                // After the check above, the key sets of _events and evNew are equal, so every
                // lookup in evNew finds its entry.
                foreach (var item in _events)
                {
                    item.Data.SetFrom(evNew[$"{item.Data.ContentEntry.Id}.{item.Data.RouteStacionazaStart:F2}"], routeStacionaza);
                    item.Title = item.Data.DistanceKm;
                }

                //Sortiranje
                var sorted = Events.Where(x=>x.Data.Distance >=0).OrderBy(x => x.Data.Distance).ThenByDescending(x => x.Data.ValidFrom).ToList();

                // The list is replaced only when some item is out of place, so a list that is
                // already sorted is left as it is.
                bool sort = false;
                for (int i = 0; i < sorted.Count; i++)
                {
                    if (Events.IndexOf(sorted[i]) != i)
                    {
                        sort = true;
                        break;
                    }
                }
                if (sort)
                {
                    _events = new UserEventCollection(sorted);
                }
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, and _events keeps whatever state it had
                // reached.
                logger.Error(e);
            }
        }

        /// <summary>
        /// One stretch of the route along a single road section. StacFrom and StacTo are
        /// stationings on that road and descend when the route runs against road stationing.
        /// RouteStacionazaStart is where the stretch begins along the route.
        /// </summary>
        public class LoadEventsRoutingFeature
        {
            public double StacFrom { get; set; }

            public double StacTo { get; set; }

            public double RouteStacionazaStart { get; set; }

            public double RouteStacionazaStop { get; set; }

            public string Odsek { get; set; }
        }

    }
}
