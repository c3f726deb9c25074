/*
 * Holds registered aggregator contents, fills them from a local database cache, refreshes them
 * from the server and publishes each one as a typed NewData message. RegisterType adds a content
 * and replays any cached copy. LoadData, FetchNewData and timer ticks all go through Fetch, which
 * sends one combined request and applies only the contents that changed. _types and _appendLang
 * share one lock, and _fetchLock lets only one fetch run at a time. RefreshData messages mark each
 * fetch's types as refreshing before the request and clear them after it.
 */
using Caliburn.Micro;
using Lanvatec.AppXam.Aggregators.PublishTypes.Register;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.AppXam.Pages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// Keeps the registered contents, fetches them from the aggregator server and publishes them.
    /// </summary>
    public class DataAggregator : IHandleWithTask<LoadData>, IHandleWithTask<List<LoadDataDetail>>, IHandleWithTask<FetchNewData>, IHandleWithTask<PostData>
    {
        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly Settings _settings;
        private readonly Database _database;
        private readonly RHttpClient _httpClient;
        /// <summary>
        /// One registration per ContentName; it is read and written only under lock(_types).
        /// </summary>
        private readonly List<RegisterType> _types = new List<RegisterType>();
        /// <summary>
        /// Contents whose cache key carries the language; guarded by the same lock as _types.
        /// </summary>
        private readonly HashSet<RegisterType> _appendLang = new HashSet<RegisterType>();
        private readonly SemaphoreSlim _fetchLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Periodic refresh timer; null while stopped.
        /// </summary>
        private Timer _timer;

        public DataAggregator(IEventAggregator eventAggregator, Settings settings, Database database, RHttpClient httpClient)
        {
            _eventAggregator = eventAggregator;
            _settings = settings;
            _database = database;
            _httpClient = httpClient;
            // Subscribing routes LoadData, detail lists, FetchNewData and PostData messages to the
            // Handle methods below.
            _eventAggregator.Subscribe(this);
        }

        // useFcm and fullReload serve the phone's push (FCM) refresh, which does not run here.
        public async Task<RegisterType> RegisterType<T>(string contentName = null, bool useFcm = false, bool appendLang = true, bool fullReload = false,
            Func<object, IEnumerable<ContentEntry>> contentEntryGeneratorFunc = null, Type type = null) where T : class
        {
            // Built first only to learn its ContentName; it is discarded when that name is already
            // registered.
            var rt = new RegisterType<T>(contentName: contentName);
            lock (_types)
            {
                var existing = _types.FirstOrDefault(x => x.ContentName == rt.ContentName);
                // A duplicate keeps its first registration, and the new generator function, type
                // and appendLang are ignored.
                if (existing != null)
                {
                    // A re-created map registers again: it gets what is already held.
                    if (existing.Data != null) Publish(existing);
                    return existing;
                }
                rt.LoadContentEntrys = contentEntryGeneratorFunc;
                // An explicit type wins, then any type RegisterType<T> already set, then T itself.
                rt.DeserializeType = type ?? rt.DeserializeType ?? typeof(T);
                _types.Add(rt);
                if (appendLang) _appendLang.Add(rt);
            }
            // The database read runs after the lock is released, so fetches can already see the
            // type before its cached data arrives.
            await RegisterTypeDataFromDbNew(rt);
            return rt;
        }

        public IEnumerable<RegisterType> GetRegisteredTypes()
        {
            // Returns a copy so callers can iterate while other threads register.
            lock (_types) return _types.ToList();
        }

        public async Task RegisterTypeDataFromDbNew(RegisterType rt)
        {
            if (!rt.CacheToDatabase) return;
            var json = await _database.GetValueOrDefault(CacheKey(rt));
            if (json == null) return;
            // The stored value is the raw response content that Fetch saved, replayed through the
            // same Apply path.
            Apply(rt, JsonConvert.DeserializeObject<AggregatorResponseContents>(json));
            Publish(rt);
        }

        public Task FetchNewDataForType(RegisterType rt)
        {
            return Fetch(new[] { rt }, false);
        }

        public void RefreshStart(TimeSpan? dueTime = null)
        {
            // Stopping first replaces any running timer instead of adding a second one.
            RefreshStop();
            // The first tick comes after dueTime, or after one interval when none is given, and
            // then every RefreshInterval. The returned task is dropped, and Fetch logs its own
            // failures.
            _timer = new Timer(_ => Fetch(GetRegisteredTypes().ToList(), false), null, dueTime ?? _settings.RefreshInterval, _settings.RefreshInterval);
        }

        public void RefreshStop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        public async Task Handle(LoadData message)
        {
            var types = GetRegisteredTypes().Where(x => x.Type == message.Type).ToList();
            // A forced refresh, or any matching content that lacks data, requests a fetch each
            // time or has expired, refetches all matching contents.
            if (message.Refresh || types.Any(x => x.Data == null || x.RequestsEachTime || x.Expires < DateTime.UtcNow))
            {
                // publishUnchanged is true, so every matching content that has data is published
                // even when the server reports no change.
                await Fetch(types, true);
                return;
            }
            // All data is current, so the held data is published without a request. With no
            // matching registration nothing is published.
            foreach (var rt in types) Publish(rt);
        }

        public Task Handle(List<LoadDataDetail> message)
        {
            var types = GetRegisteredTypes();
            // For each detail, in request order, collects the entries of same-named contents whose
            // Id equals ContentId. Contents without entries count as empty.
            var entries = message.SelectMany(d => types.Where(x => x.ContentName == d.ContentName)
                    .SelectMany(x => x.ContentEntrys ?? new List<ContentEntry>())
                    .Where(e => e.Id == d.ContentId)).ToList();
            // One answer is published even when nothing matched.
            _eventAggregator.PublishOnBackgroundThread(new NewDataDetail { ContentEntrys = entries });
            return Task.CompletedTask;
        }

        public Task Handle(FetchNewData message)
        {
            // The token is set on the shared client before the fetch builds its request.
            _httpClient.AccessToken = message.AccessToken;
            return Fetch(GetRegisteredTypes().ToList(), false);
        }

        public async Task Handle(PostData message)
        {
            // A throwaway registration carries the data. It is not added to _types and does not
            // take _fetchLock.
            var rt = new RegisterType(message.Type, ucData: message.Data);
            var request = AggregatorRequest.CreateRequestForTypes(new[] { rt }, _settings.ModelVersion, _settings.Language, _settings.Application, _settings.getRunId?.Invoke(), _settings.DeviceManufacturer);
            try
            {
                using (await _httpClient.PostJsonObjectAsync(_settings.Url, request)) { }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the handler's task completes normally.
                logger.Warn(ex, "PostData {0} failed", rt.ContentName);
            }
        }

        // Unchanged contents are published again only when publishUnchanged is set (an explicit LoadData).
        private async Task Fetch(IList<RegisterType> types, bool publishUnchanged)
        {
            // Empty input returns before locking, so no RefreshData messages are sent.
            if (types.Count == 0) return;
            await _fetchLock.WaitAsync();
            try
            {
                // Every type is marked refreshing before the request. The finally block clears the
                // mark even on failure.
                foreach (var rt in types) PublishRefresh(rt, true);
                var request = AggregatorRequest.CreateRequestForTypes(types, _settings.ModelVersion, _settings.Language, _settings.Application, _settings.getRunId?.Invoke(), _settings.DeviceManufacturer);
                var response = await _httpClient.PostJsonObjectAsync<AggregatorRequest, AggregatorResponse>(_settings.Url, request);
                foreach (var rt in types)
                {
                    var content = response?.Contents?.FirstOrDefault(x => x.ContentName == rt.ContentName);
                    // A content counts as changed when it matched, IsModified is not false (null
                    // counts as modified), its data is present, and either nothing is held yet or
                    // ModifiedTime differs. Example: held at T1, a reply with IsModified null and
                    // T1 is no change; with T2 it is applied.
                    bool changed = content != null && content.IsModified != false && content.Data != null
                        && (rt.Data == null || content.ModifiedTime != rt.ModifiedTime);
                    if (changed)
                    {
                        Apply(rt, content);
                        if (rt.CacheToDatabase) await _database.SaveValue(CacheKey(rt), JsonConvert.SerializeObject(content));
                    }
                    // With no response or no matching content, held data is still republished when
                    // publishUnchanged is set. An exception for one type ends the loop, so later
                    // types are not published.
                    if ((changed || publishUnchanged) && rt.Data != null) Publish(rt);
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Fetch failed");
            }
            finally
            {
                foreach (var rt in types) PublishRefresh(rt, false);
                _fetchLock.Release();
            }
        }

        private static void Apply(RegisterType rt, AggregatorResponseContents content)
        {
            // Data may already be a JToken after JSON deserialization; otherwise it is converted.
            var token = content.Data as JToken ?? JToken.FromObject(content.Data);
            if (rt.BeforeDeserialize != null) token = rt.BeforeDeserialize(token);
            rt.ModifiedTime = content.ModifiedTime;
            rt.Expires = content.Expires;
            rt.ETag = content.ETag;
            rt.Language = content.Language;
            rt.Data = token.ToObject(rt.DeserializeType);
        }

        // Types registered with appendLang keep one cached copy per language.
        private string CacheKey(RegisterType rt)
        {
            bool lang;
            // Read under the lock because RegisterType fills _appendLang under it.
            lock (_types) lang = _appendLang.Contains(rt);
            // Example: content Roads with language sl gives the key Roads.sl; without appendLang
            // the key is just Roads.
            return lang ? rt.ContentName + "." + _settings.Language : rt.ContentName;
        }

        private void Publish(RegisterType rt)
        {
            // The generic message is built by reflection so that handlers of NewData for the
            // registered type receive it; its constructor sets Type.
            var msg = (NewData)Activator.CreateInstance(typeof(NewData<>).MakeGenericType(rt.Type));
            msg.ContentName = rt.ContentName;
            msg.Data = rt.Data;
            msg.ContentEntrys = rt.ContentEntrys;
            msg.LastModified = rt.ModifiedTime;
            _eventAggregator.PublishOnBackgroundThread(msg);
        }

        private void PublishRefresh(RegisterType rt, bool isRefreshing)
        {
            // RefreshData<T> is created through its one-argument constructor with the refreshing
            // flag.
            _eventAggregator.PublishOnBackgroundThread(Activator.CreateInstance(typeof(RefreshData<>).MakeGenericType(rt.Type), new object[] { isRefreshing }));
        }
    }
}
