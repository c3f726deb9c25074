using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Data.DTO;
using JallaTro.Data.UserRoute;
using JallaTro.Localization;
using JallaTro.Settings;
using Newtonsoft.Json;
using NLog;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.Data.Types;
using Lanvatec.AppXam.HttpClient;

namespace JallaTro.Data.Routes.Managers
{
    /// <summary>
    ///     Manager class for the routes used in the application. This class will attempt to refresh
    ///     the route list from the server when needed, but should be conscious that the call is expensive across the
    ///     network.
    /// </summary>
    public class MyRoutesManager:
        IHandleWithTask<MessageReorder>,
        IHandleWithTask<MessageGetRoute>,
        IHandleWithTask<MessageGetRouteList>,
        IHandleWithTask<MessageGetAllRoutes>
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly Database _database;
        private readonly Settings.Settings _settings;
        private readonly RHttpClient _httpClient;

        private ConcurrentDictionary<string, UserRouteLegacy> cache = new ConcurrentDictionary<string, UserRouteLegacy>();
        private RoutesListResponse routesListResponse;
        private string routesListResponseUserId;
        public DateTime LastRefreshed { get; set; }        

        public MyRoutesManager(
            IEventAggregator eventAggregator, 
            Database database,
            Settings.Settings settings,
            RHttpClient httpClient)
        {
            _eventAggregator = eventAggregator;
            _database = database;
            _settings = settings;
            _httpClient = httpClient;
            _eventAggregator.Subscribe(this);
        }

        /// <summary>
        ///     Methods that deletes all route data
        /// </summary>
        public async Task ClearDatabaseRoutingData()
        {
            try
            {
                await _database.ClearTable("RouteData");
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to clear routing database with exception: {e.Message}");
            }
        }

        public async Task<RoutesListResponse> Reorder(List<string> routeIds)
        {            
            var userData = IoC.Get<UserData>();
            var requestObject = new RoutesListSortRequest { RouteIds = routeIds };

            var res = 
                await _httpClient.PostJsonObjectAsync<RoutesListSortRequest, RoutesListResponse>(
                    $"{_settings.PotiUrl}/sort", 
                    requestObject, true);
            res?.SetOrderNumbers();
            routesListResponse = res;
            routesListResponseUserId = userData.User.NameId;
            LastRefreshed = DateTime.UtcNow;
            
            return routesListResponse;
        }

        /// <summary>
        ///     Method that returns route list resource from server to get the entity ids of available routes
        /// </summary>
        public async Task<RoutesListResponse> GetList(bool refresh = false)
        {
            try
            {
                var userData = IoC.Get<UserData>();
                var nameId = userData?.User?.NameId;
                if (string.IsNullOrWhiteSpace(nameId))
                {
                    return null;
                }

                // The stamp is stored and parsed in the "u" format (UTC, invariant culture); with
                // no stamp yet, the default of two days ago forces a refresh from the server on
                // the first call.
                var lastUpdated =
                    DateTime.SpecifyKind(
                        DateTime.ParseExact(
                            await _database.GetValueOrDefault(
                                $"routes_update_{nameId}", DateTime.UtcNow.AddDays(-2).ToString("u", CultureInfo.InvariantCulture)),
                            "u",
                            CultureInfo.InvariantCulture),
                        DateTimeKind.Utc);

                // A local list older than one day is treated as stale, so the server is asked
                // again even when the caller passed refresh = false.
                if (DateTime.UtcNow - lastUpdated > TimeSpan.FromDays(1)) refresh = true;

                // The in-memory list is reused only when it exists, no refresh is due and it
                // belongs to the user signed in now; a change of user always reloads.
                if (routesListResponse == null || refresh || routesListResponseUserId != nameId)
                {
                    // On refresh the server is tried first and local storage is the fallback;
                    // otherwise local storage is tried first and the server is the fallback, so a
                    // result comes back while either source can still answer.
                    if (refresh)
                    {
                        routesListResponse = await DatabaseRefresh();
                        
                        if (routesListResponse == null)
                        {                            
                            routesListResponse = await DatabaseGetList(nameId);
                        }
                    }
                    else
                    {
                        routesListResponse = await DatabaseGetList(nameId);
                        
                        if (routesListResponse == null)
                        {                            
                            routesListResponse = await DatabaseRefresh();
                        }
                    }
                    // The owner and time are recorded whichever source answered, even when both
                    // returned null.
                    routesListResponseUserId = nameId;
                    LastRefreshed = DateTime.UtcNow;
                }

                return routesListResponse;
            }
            catch(Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        /// <summary>
        ///     Method that returns all available routes. Will automatically refresh data from the server on demand.
        ///     Data is actually fetched from the server to local storage, and local storage is updated when this method is called (if refreshed)
        /// </summary>
        public async Task<List<UserRouteLegacy>> GetAll(bool refresh = false)
        {
            // The refresh argument of this method is passed on to the list call.
            var routeList = await GetList(refresh);

            // Get from local storage only

            if (routeList == null)
            {
                return null;
            }

            var routeGetTasks = new List<Task<UserRouteLegacy>>();
            var routeGetTasksFin = new List<Task<UserRouteLegacy>>();
            var routeGetTasksSave = new List<Task<UserRouteLegacy>>();
            var routeGetTasksSaveFin = new List<Task<int>>();
            foreach (var route in routeList.Routes)
            {
                routeGetTasks.Add(Get(route.EntityId));
            }

            await Task.WhenAll(routeGetTasks);

            // Routes that could not be loaded from any source are left out, so the result can be
            // shorter than the list.
            foreach (var t in routeGetTasks.Where(x => x.Result != null))
            {
                var dtoRouteLastModified = routeList.Routes.FirstOrDefault(x => x.EntityId == t.Result.Id)?.LastModified;
                var storedRouteLastModified = t.Result.LastModified;

                // A route is fetched again from the server only when both timestamps are known and
                // the list entry is newer than the stored copy; a missing timestamp keeps the
                // stored copy.
                if (dtoRouteLastModified != null && storedRouteLastModified != null && dtoRouteLastModified > storedRouteLastModified)
                {
                    var tsk = ServerGet(t.Result.Id);
                    // The same server task goes into both lists: the result list uses it as the
                    // fresh route, and the save list writes it back to local storage.
                    routeGetTasksFin.Add(tsk);
                    routeGetTasksSave.Add(tsk);

                }
                else
                {
                    routeGetTasksFin.Add(t);
                }
            }
            await Task.WhenAll(routeGetTasksFin);
            
            await Task.WhenAll(routeGetTasksSave);

            // A server fetch that returned null is skipped here and left out of the result.
            foreach (var t in routeGetTasksSave.Where(x => x.Result != null))
            {
                routeGetTasksSaveFin.Add((DatabaseSave(t.Result)));

                // Update memory cache
                if (cache.ContainsKey(t.Result.Id))
                {
                    cache.TryRemove(t.Result.Id, out var existing);
                    cache.TryAdd(t.Result.Id, t.Result);
                }
            }
            await Task.WhenAll(routeGetTasksSaveFin);
            // The result keeps the list order, since each entry is either the stored task or the
            // server task that replaced it.
            return routeGetTasksFin.Select(x => x.Result).Where(x => x != null).ToList();
        }

        /// <summary>
        ///     Method that returns a specific route by its entity id. The result will attempt to be retrieved in the following order:
        ///     - Memory cache
        ///     - Local storage
        ///     - Web API
        /// </summary>
        public async Task<UserRouteLegacy> Get(string routeId)
        {
            // Attempt to get from memory cache
            if (cache.ContainsKey(routeId) && cache.TryGetValue(routeId, out var res))
            {
                return res;
            }

            // Attempt to get from local database
            res = await DatabaseGet(routeId);
            if (res != null)
            {
                cache.TryAdd(res.Id, res);
                return res;
            }

            // Attempt to get from server
            res = await ServerGet(routeId);
            if (res != null)
            {
                // A route found only on the server is written to the local database before it is
                // cached, so the next cold start finds it locally.
                await DatabaseSave(res);
                cache.TryAdd(res.Id, res);
            }

            return res;
        }

        /// <summary>
        ///     Method that saves a route both to memory cache, local storage and on the Web API
        /// </summary>
        public async Task<bool> Save(UserRouteLegacy userRoute)
        {
            try
            {
                // Update memory cache
                if (cache.ContainsKey(userRoute.Id))
                {
                    cache.TryRemove(userRoute.Id, out var existing);
                    cache.TryAdd(userRoute.Id, userRoute);
                }

                // Update local storage
                await DatabaseSave(userRoute);

                // Update server
                await ServerSave(userRoute);
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to save routing data with exception: {e.Message}");
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Method that removes a route from memory cache, local storage and Web API
        /// </summary>
        public Task<bool> Delete(UserRouteLegacy userRoute)
        {
            return Delete(userRoute.Id);
        }

        /// <summary>
        ///     Method that removes a route based on its entity id, from memory cache, local storage and Web API
        /// </summary>
        public async Task<bool> Delete(string routeId)
        {
            try
            {
                // Update memory cache
                if (cache.ContainsKey(routeId))
                {
                    // Removing from memory first means no later Get serves the deleted route from
                    // cache while the other deletes run.
                    cache.TryRemove(routeId, out var existing);                    
                }

                // Update local storage
                await DatabaseDelete(routeId);

                // Update server
                await ServerDelete(routeId);

                // Refresh cache
                await GetList(true);
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to save routing data with exception: {e.Message}");
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Retrieve a RouteData object from the UserRouteLegacy
        /// </summary>
        private async Task<RouteData> GetRouteData(UserRouteLegacy userRoute, string nameId, int? order)
        {
            // Without a given order the route keeps its stored position; a route not yet stored
            // goes after the highest order, or to 0 when the list is empty. Example: orders 0, 1,
            // 4 give a new route order 5.
            if (!order.HasValue)
            {
                var rt = await DatabaseGetList(nameId);
                var rE = rt.Routes.FirstOrDefault(x => x.EntityId == userRoute.Id);
                // rt is null when the database read fails or no user is signed in, and rt.Routes
                // then throws.
                order = rE == null ? rt.Routes.Any() ? rt.Routes.Max(x => x.Order) + 1 : 0 : rE.Order;
            }

            var res = new RouteData
            {
                Id = userRoute.Id,
                Title = userRoute.Title,
                Owner = nameId,
                Order = order.Value,
                RoutingVersion = userRoute?.Routing?.RoutingVersion.ToString(),
                LastModified = userRoute.LastModified,
                Data = JsonConvert.SerializeObject(userRoute)
            };
            return res;
        }           

        /// <summary>
        ///     Refresh local database
        /// </summary>
        public async Task<RoutesListResponse> DatabaseRefresh(string nameId = null, RoutesListResponse srvList = null, RoutesListResponse dbList = null)
        {
            if (string.IsNullOrWhiteSpace(nameId))
            {
                var userData = IoC.Get<UserData>();
                nameId = userData?.User?.NameId;
            }

            if (string.IsNullOrWhiteSpace(nameId))
            {
                return null;
            }

            var srvListTask = Task.FromResult(srvList);
            if (srvList == null)
            {
                srvListTask = ServerGetList();
            }

            var dbListTask = Task.FromResult(dbList);
            if (dbList == null)
            {
                dbListTask = DatabaseGetList(nameId);
            }

            // Do server call
            srvList = await srvListTask;
            
            // Do database call
            dbList = await dbListTask;

            // If either side cannot be read nothing is changed, since the diff below needs both
            // lists.
            if (srvList == null || dbList == null)
            {
                return null;
            }
            
            // dItems are on the server but not stored, uItems are stored but older than the
            // server, eItems are stored but no longer on the server.
            var dItems = srvList.Routes.Where(x => dbList.Routes.All(y => y.EntityId != x.EntityId)).ToList();
            var uItems = srvList.Routes.Where(x => dbList.Routes.Any(y => y.EntityId == x.EntityId
                                        && y.LastModified < x.LastModified)).ToList();

            var eItems = dbList.Routes.Where(x => srvList.Routes.All(y => y.EntityId != x.EntityId)).ToList();

            // Add all new and changed items
            foreach (var item in dItems.Concat(uItems))
            {
                // Each new or changed route is fetched one at a time and kept at the server's
                // order.
                try
                {
                    var srvCurrent = await ServerGet(item.EntityId);
                    if (srvCurrent == null) continue;
                    var routeData = await GetRouteData(srvCurrent, nameId, item.Order);
                    await _database.SaveRouteAsync(routeData);
                }
                catch (Exception e)
                {
                    logger.Error(e, $"Failed to refresh route {item.EntityId} with exception: {e.Message}");
                }
            }

            // If an item does not exist in the new list, remove it
            foreach (var item in eItems)
            {
                await DatabaseDelete(item.EntityId);
            }

            // After the full rows are written, title, order and modified time of every server
            // route are set from the server list, so reordering on the server reaches local
            // storage without fetching each route.
            await _database.UpdateRouteDataSimple(srvList.Routes.Select(x => new RouteDataSimple
            {
                Id = x.EntityId,
                Title = x.Title,
                Owner = nameId,
                Order = x.Order,
                LastModified = x.LastModified
            }));

            // This stamp is what GetList compares against its one-day limit.
            await _database.SaveValue($"routes_update_{nameId}", DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture));

            routesListResponse = srvList;
            routesListResponseUserId = nameId;
            LastRefreshed = DateTime.UtcNow;
            
            return routesListResponse;
        }

        /// <summary>
        ///     Internal method that gets a single route from local database based on its entity id
        /// </summary>
        private async Task<UserRouteLegacy> DatabaseGet(string routeId)
        {
            var routeData = await _database.GetRouteByIdAsync(routeId);
            // There is no route in the list with that ID
            if (routeData == null)
            {
                return null;
            }

            var userRoute = JsonConvert.DeserializeObject<UserRouteLegacy>(routeData.Data);
            return userRoute;
        }

        /// <summary>
        ///     Internal method that save a single route to the local database
        /// </summary>
        private async Task<int> DatabaseSave(UserRouteLegacy userRoute)
        {
            try
            {
                var userData = IoC.Get<UserData>();
                if (userData?.User?.NameId == null)
                {
                    // -1 marks a save that did not happen; no local row is written when no user is
                    // signed in.
                    return -1;
                }

                var list = await DatabaseGetList(userData.User.NameId);

                var existing = list.Routes.FirstOrDefault(x => x.EntityId == userRoute.Id);
                // Same placement rule as in GetRouteData: keep the stored position, or append
                // after the highest order.
                var order = existing != null ? 
                    existing.Order : 
                    list.Routes.Any() ? 
                        list.Routes.Max(x => x.Order) + 1 :
                        0;
                var routeData = await GetRouteData(userRoute, userData?.User?.NameId, order);

                return await _database.SaveRouteAsync(routeData);
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to save route to database with exception: {e.Message}");
                return -1;
            }
        }

        /// <summary>
        ///     Internal method that deletes a single route from the local database based on its entity id
        /// </summary>
        private async Task<int> DatabaseDelete(string routeId)
        {
            try
            {
                var routeData = await _database.GetRouteByIdAsync(routeId);
                
                // There is no route in the list with that ID
                if (routeData == null)
                {
                    // -1 means no row with that id was stored, or the delete failed.
                    return -1;
                }

                return await _database.DeleteRouteAsync(routeData);
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to remove route from database with exception: {e.Message}");
                return -1;
            }
        }

        /// <summary>
        ///     Internal method that gets all the list of routes from local database
        /// </summary>
        private async Task<RoutesListResponse> DatabaseGetList(string nameId = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(nameId))
                {
                    var userData = IoC.Get<UserData>();
                    nameId = userData?.User?.NameId;
                }

                if (string.IsNullOrWhiteSpace(nameId))
                {
                    return null;
                }

                var routes = await _database.GetRouteSimpleAsync(nameId);
                var res = new RoutesListResponse
                {
                    LastModified = DateTime.UtcNow,
                    Routes = routes.Select(x => new RoutesListItemResponse
                        {
                            EntityId = x.Id,
                            LastModified = x.LastModified,
                            Title = x.Title,
                            Order = x.Order
                        })
                        .OrderBy(x => x.Order)
                        .ToList()
                };

                res?.SetOrderNumbers();
                return res;

            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        /// <summary>
        ///     Internal method that fetch server for a single route based on its entity id
        /// </summary>
        private Task<UserRouteLegacy> ServerGet(string routeId)
        {
            return _httpClient.GetJsonAsync<UserRouteLegacy>($"{_settings.PotiUrl}/{routeId}");
        }

        /// <summary>
        ///     Internal method that saves a route on the server
        /// </summary>
        private async Task<RoutesListResponse> ServerSave(UserRouteLegacy userRoute)
        {
            try
            {
                var userData = IoC.Get<UserData>();
                
                var res = await _httpClient.PostJsonObjectAsync<UserRouteLegacy, RoutesListResponse>(
                    $"{_settings.PotiUrl}/{userRoute.Id}", userRoute, true);
                res?.SetOrderNumbers();
                // The server answers a save with its new route list; passing it in makes the local
                // refresh skip a second list request.
                await DatabaseRefresh(srvList: res);
                routesListResponse = res;
                routesListResponseUserId = userData?.User?.NameId;
                LastRefreshed = DateTime.UtcNow;

                return routesListResponse;
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to add route to server with exception: {e.Message}");
                throw;
            }
        }

        /// <summary>
        ///     Internal method that removes a route from the server
        /// </summary>
        private async Task ServerDelete(string routeId)
        {
            try
            {
                // Remove all routes from server when no route id is given
                await _httpClient.DeleteAsync(string.IsNullOrWhiteSpace(routeId) ?
                    _settings.PotiUrl :
                    $"{_settings.PotiUrl}/{routeId}");
            }
            catch (Exception e)
            {
                logger.Error(e, $"Failed to remove route from server with exception: {e.Message}");
            }
        }

        /// <summary>
        ///     Server call with failsafe
        /// </summary>
        private async Task<RoutesListResponse> ServerGetList()
        {
            try
            {
                // Only the list with modification times is asked for; full routes are fetched one
                // by one where the times show a change.
                var res = await _httpClient.GetJsonAsync<RoutesListResponse>(_settings.PotiUrl+"?LastModifiedOnly=true");

                res?.SetOrderNumbers();
                return res;
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        public Task Handle(MessageReorder message)
        {
            return Reorder(message.RouteIds);
        }

        public Task Handle(MessageGetRoute message)
        {
            // The message carries the running task, not its result; the receiver must await it.
            _eventAggregator.PublishOnBackgroundThread(new MessageDataRoute { Route = Get(message.Id) });
            return Task.CompletedTask;
        }

        public Task Handle(MessageGetRouteList message)
        {
            _eventAggregator.PublishOnBackgroundThread(new MessageDataRouteList { Routes = GetList(message.Refresh) });
            return Task.CompletedTask;
        }

        public async Task Handle(MessageGetAllRoutes message)
        {
            // Unlike the other two handlers, this one awaits the result before publishing it.
            var res = await GetAll(message.Refresh);
            _eventAggregator.PublishOnBackgroundThread(new MessageDataAllRoutes { Routes = res });
        }
    }
}
