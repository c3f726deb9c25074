/*
 * Reads a Mapbox style out of a SQLite tile database and keeps map view state and layer settings
 * between runs. The constructor swallows any failure to open the database and leaves Connected
 * false, so QueryDatabaseStyle and PostDatabase throw at once. The internal Cache methods only
 * hold values in memory, and only SaveToDatabase writes them to Xamarin.Essentials Preferences as
 * JSON. The Get methods read Preferences, not the cache, so they don't see unsaved changes.
 */
using NLog;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using Lanvatec.AppXam.Map.DTO.Mapbox.DatabaseSchema;
using Lanvatec.AppXam.Map.Interfaces;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using SQLite;

using Xamarin.Essentials;

using Newtonsoft.Json;
using Ionic.Zlib;

using Xamarin.Forms;

namespace Lanvatec.AppXam.Map.Services
{
    public class DataService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Static with a single permit, so saves from every DataService instance run one at a time
        /// as an awaitable lock.
        /// </summary>
        private static readonly SemaphoreSlim savePersistedPropertiesSemaphore = new SemaphoreSlim(1, 1);

        public bool Connected => _dbConnection != null;

        private readonly SQLiteConnection _dbConnection;
        /// <summary>
        /// Null until CacheViewData is called; while it is null SaveToDatabase skips it, so a value
        /// stored by an earlier run stays.
        /// </summary>
        private RMapViewData _viewData;

        private string RMapViewDataStorageKey => "map_view_state";
        private string RMapLayersSettingsStorageKey => "map_layers_settings";

        /// <summary>
        /// Starts empty rather than loaded from Preferences, so each save replaces the stored list
        /// with only the settings cached by this instance.
        /// </summary>
        private List<MapboxLayerSettings> _layersSettings = new List<MapboxLayerSettings>();

        public DataService(string path)
        {
            try
            {
                _dbConnection = new SQLiteConnection(path, true);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown: the object is still built and Connected reports
                // false.
                logger.Error(ex, string.Format("Cannot initialize {0}.", nameof(DataService)));
            }
        }
        public MapboxStyle QueryDatabaseStyle(string styleUrl)
        {
            if (_dbConnection == null)
            {
                throw new Exception(string.Format("Not connected to database."));
            }

            try
            {
                // Takes the Data blob of the first resources row whose url matches; when none
                // matches, FirstOrDefault gives null, and the exception that follows is caught
                // below, so the method returns null.
                using var dbStream = new MemoryStream(_dbConnection.CreateCommand("SELECT * FROM resources WHERE url = ?", styleUrl).ExecuteQuery<Resource<byte[]>>().FirstOrDefault().Data);
                using var outputStream = new MemoryStream();

                // In decompress mode, the compressed bytes written in come out decompressed into
                // outputStream; true keeps outputStream open when this stream is disposed.
                using var compressStream = new ZlibStream(outputStream, CompressionMode.Decompress, true);

                byte[] buffer = new byte[1024];
                while (true)
                {
                    int read = dbStream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        break;
                    }
                    compressStream.Write(buffer, 0, read);
                }
                // Pushes decompressed bytes still held inside the zlib stream into outputStream
                // before ToArray reads it.
                compressStream.Flush();

                var output = outputStream.ToArray();
                return JsonConvert.DeserializeObject<MapboxStyle>(System.Text.Encoding.ASCII.GetString(output));
            }
            catch (Exception ex)
            {
                logger.Error(ex, string.Format("Error in {0}", nameof(QueryDatabaseStyle)));
                return null;
            }
        }
        internal void CacheViewData(RMapViewData data)
        {
            _viewData = data;
        }
        public RMapViewData GetViewData()
        {
            try
            {
                var data = Preferences.Get(RMapViewDataStorageKey, null);
                // A missing or blank value gives null, and malformed JSON is logged and also gives
                // null, so callers must treat null as no saved state.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    return JsonConvert.DeserializeObject<RMapViewData>(data);
                }
                return null;
            }
            catch (Exception ex)
            {
                logger.Error(ex, string.Format("Error in {0}", nameof(GetViewData)));
                return null;
            }
        }

        internal void CacheLayersSettings(MapboxLayerSettings settings)
        {
            // Settings are merged by Id: an entry already present takes the new values through
            // Combine, so adding the same Id twice keeps one entry.
            var existing = _layersSettings.Find(l => l.Id == settings.Id);
            if (existing != null)
            {
                existing.Combine(settings);
            }
            else
            {
                _layersSettings.Add(settings);
            }
        }

        public List<MapboxLayerSettings> GetLayersSettings()
        {
            try
            {
                var data = Preferences.Get(RMapLayersSettingsStorageKey, null);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    return JsonConvert.DeserializeObject<List<MapboxLayerSettings>>(data);
                }
                // Unlike GetViewData, both missing data and read errors give an empty list rather
                // than null.
                return new List<MapboxLayerSettings>();
            }
            catch (Exception ex)
            {
                logger.Error(ex, string.Format("Error in {0}", nameof(GetLayersSettings)));
                return new List<MapboxLayerSettings>();
            }
        }

        internal async Task SaveToDatabase()
        {
            // wait for any other save calls; is released by finally.
            await savePersistedPropertiesSemaphore.WaitAsync();

            try
            {
                if (_viewData != null)
                {
                    Preferences.Set(RMapViewDataStorageKey, JsonConvert.SerializeObject(_viewData));
                }
                // An empty list is not written, so a cache with nothing in it leaves previously
                // stored settings in place.
                if (_layersSettings != null && _layersSettings.Count > 0)
                {
                    Preferences.Set(RMapLayersSettingsStorageKey, JsonConvert.SerializeObject(_layersSettings));
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, string.Format("Error in {0}", nameof(SaveToDatabase)));
                return;
            }
            finally
            {
                savePersistedPropertiesSemaphore.Release();
            }
        }
        internal async Task PostDatabase(string url)
        {
            if (_dbConnection == null)
            {
                throw new Exception(string.Format("Not connected to database."));
            }
            using (var client = new System.Net.Http.HttpClient())
            {
                // The database file is opened read-only and streamed as the POST body; the stream
                // and the HttpClient are disposed once the response arrives.
                using (var fs = new FileStream(_dbConnection.DatabasePath, FileMode.Open, FileAccess.Read))
                {
                    var response = await client.PostAsync(url, new StreamContent(fs));
                }
            }
        }
    }

}
