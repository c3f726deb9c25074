/*
 * Keeps one lazily opened SQLite async connection and uses it to store key/value settings, route
 * records and a service-area cache whose rows expire by age. Every public method reads the
 * database property first. On first use that property opens the file at the constructor's path and
 * starts the three create-table tasks. Most methods then await the matching task, so their query
 * runs only once the table exists. A few lookups run raw SQL on the underlying synchronous
 * connection, and many failures are logged and turned into -1, 0, null or a caller default, while
 * deletes and plain route reads let exceptions propagate.
 */
using System;
using System.Threading.Tasks;
using System.Collections;
using SQLite;
using Lanvatec.AppXam.Data.Types;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace Lanvatec.AppXam.Data
{
    public class Database
    {
        /// <summary>
        /// Only read when the connection is first opened; changing it later has no effect.
        /// </summary>
        private readonly string _dbPath;
        public Database(string dbPath)
        {
            _dbPath = dbPath;
        }

        /// <summary>
        /// Backing field for the database property; stays null until an open succeeds.
        /// </summary>
        SQLiteAsyncConnection _database;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// These three tasks are assigned only inside the database getter, so any await on them
        /// must come after reading that property or it would await a null task.
        /// </summary>
        Task<CreateTableResult> createTableTaskKeyValueStorage;
        Task<CreateTableResult> createTableTaskRouteData;
        Task<CreateTableResult> createTableTaskDogodekServiceAreaCache;

        SQLiteAsyncConnection database
        {
            get
            {
                // A failed open leaves the field null, so the next access tries again.
                if (_database == null)
                {
                    try
                    {
                        // Ticks storage must agree with the DateTime parameters bound in the raw
                        // cleanup command, or the Timestamp comparison would mix formats. Opened
                        // without FullMutex, the async calls take the connection's lock and run one at a time.
                        _database = new SQLiteAsyncConnection(_dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks: true);
                        // Forces the underlying connection to open now, so an open failure is
                        // caught and logged here instead of at the first query.
                        _database.GetConnection();

                        createTableTaskKeyValueStorage = _database.CreateTableAsync<KeyValueStorage>();
                        createTableTaskRouteData = _database.CreateTableAsync<RouteData>();
                        createTableTaskDogodekServiceAreaCache = _database.CreateTableAsync<DogodekServiceAreaCache>();
                    }
                    catch (Exception exc)
                    {
                        logger.Error(exc);
                    }
                }

                return _database;
            }
        }

        public SQLiteAsyncConnection GetDatabase()
        {
            return database;
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded quote, so a name such as a"b
        /// becomes "a""b" and is read as one identifier. Returns the count of deleted rows.
        /// </summary>
        public async Task<int> ClearTable(string Table)
        {
            return await database.ExecuteAsync("DELETE FROM \"" + Table?.Replace("\"", "\"\"") + "\"");
        }

        #region  Route 
        public async Task<List<RouteData>> GetRouteAsync()
        {
            var db = database;
            await createTableTaskRouteData;
            return await db.Table<RouteData>().ToListAsync();
        }

        public async Task<List<RouteData>> GetRouteAsync(string nameId)
        {
            var db = database;
            await createTableTaskRouteData;
            return await db.Table<RouteData> ().Where(x=>x.Owner.Equals(nameId)).ToListAsync();
        }
        
        public async Task<List<RouteDataSimple>> GetRouteSimpleAsync(string nameId)
        {
            var db = database;
            await createTableTaskRouteData;
            // RouteDataSimple maps to the same RouteData table, so the RouteData create task
            // covers it; only its subset of columns is read, leaving out Data and RoutingVersion.
            return await db.Table<RouteDataSimple>().Where(x => x.Owner.Equals(nameId)).ToListAsync();
        }

        public async Task<RouteData> GetRouteByIdAsync(string routeId)
        {
            var db = database;
            await createTableTaskRouteData;
            // Yields null when no row has this Id.
            return await db.Table<RouteData>().Where(i => i.Id.Equals(routeId)).FirstOrDefaultAsync();
        }

        public async Task<int> SaveRouteAsync(RouteData item)
        {
            try
            {
                var db = database;
                await createTableTaskRouteData;
                // Replaces any existing row with the same Id; returns -1 on failure, unlike the
                // key/value save, which returns 0.
                return await db.InsertOrReplaceAsync(item);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Failed to save route to database with exception: " + exc.Message);
                return -1;
            }
        }

        public async Task<int> UpdateRouteDataSimple(IEnumerable<RouteDataSimple> items)
        {
            try
            {
                var db = database;
                await createTableTaskRouteData;
                // Rows are matched by Id and only RouteDataSimple's columns are written, so the
                // stored Data and RoutingVersion of each row stay as they were.
                return await db.UpdateAllAsync(items);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Failed to update route simple to database with exception: " + exc.Message);
                return -1;
            }
        }

        public async Task<int> DeleteRouteAsync(RouteData item)
        {
            var db = database;
            await createTableTaskRouteData;
            return await db.DeleteAsync(item);
        }
        #endregion

        #region  KeyValueStorage
        /// <summary>
        /// This method is used to return value paired with Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<KeyValueStorage> GetKeyValueStorageFromKeyAsync(string key)
        {
            try
            {
                var db = database;
                await createTableTaskKeyValueStorage;

                // Runs synchronously on the caller's thread through the raw connection; yields
                // null both when no row matches and when the query fails.
                return db.GetConnection().CreateCommand("SELECT * FROM KeyValueStorage WHERE Key = ?", key).ExecuteQuery<KeyValueStorage>()?.FirstOrDefault();
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Error in GetKeyValueStorageFromKeyAsync, key={0}", key);
                return null;
            }
        }

        public async Task<int> SaveKeyValueStorageAsync(KeyValueStorage item)
        {
            try
            {
                var db = database;
                await createTableTaskKeyValueStorage;
                return await db.InsertOrReplaceAsync(item);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Failed to save key value to database: Key = " + item.Key);
                return 0;
            }
        }

        public async Task<int> DeleteKeyValueStorageAsync(KeyValueStorage item)
        {
            var db = database;
            await createTableTaskKeyValueStorage;
            return await db.DeleteAsync(item);
        }

        public async Task<string> GetValueOrDefault(string key, string defaultValue = null)
        {
            try
            {
                var db = database;
                await createTableTaskKeyValueStorage;

                // ExecuteScalar gives null for a missing key and for a stored null Value, so both
                // cases fall back: GetValueOrDefault("x", "a") with no row for "x" returns "a".
                var resultSc = db.GetConnection().CreateCommand("SELECT Value FROM KeyValueStorage WHERE Key = ?", key).ExecuteScalar<string>();

                return resultSc ?? defaultValue;
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Error in GetValueOrDefault, key={0}", key);
                return defaultValue;
            }
        }

        public Task<int> SaveValue(string key, string value)
        {
            // Inherits the upsert-by-Key behaviour and the 0-on-failure result of
            // SaveKeyValueStorageAsync.
            return SaveKeyValueStorageAsync(new KeyValueStorage { Key = key, Value = value });
        }
        #endregion

        #region DogodekServiceAreaCache
        /// <summary>
        /// Shared by the save and get methods, so whichever runs first in this instance's lifetime
        /// does the one-time cleanup. It is cleared before the cleanup runs, so a failed cleanup is
        /// not retried and a call arriving during it skips it.
        /// </summary>
        private bool isDogodekServiceAreaCacheFirstRun = true;
        public async Task<int> SaveDogodekServiceAreaCache(DogodekServiceAreaCache model)
        {
            // A null model returns 0 without touching the database or the first-run flag.
            if (model == null)
                return 0;

            // First time call we will make sure that table is created and execute clean-up of old records.
            if (isDogodekServiceAreaCacheFirstRun)
            {
                isDogodekServiceAreaCacheFirstRun = false;

                try
                {
                    var db = database;
                    await createTableTaskDogodekServiceAreaCache;

                    // clean-up of records older than 7 days
                    var timeFilter = DateTime.UtcNow.Subtract(TimeSpan.FromDays(7d));

                    db.GetConnection()
                        .CreateCommand("DELETE FROM DogodekServiceAreaCache WHERE Timestamp < ?", timeFilter)
                        .ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    logger.Error(exc, "Error performing database DogodekServiceAreaCache cleanup!");
                }
            }

            try
            {
                // Replaces any row with the same Key, keeping the caller's Timestamp, which is
                // what the age cleanup later compares.
                return await database.InsertOrReplaceAsync(model);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Error in SaveDogodekServiceAreaCache model key={0}", model?.Key);
            }

            return 0;
        }

        /// <summary>
        /// The age filter applies only in the first-run cleanup, so a row that passes seven days
        /// old later in the session is still returned.
        /// </summary>
        public async Task<DogodekServiceAreaCache> GetDogodekServiceAreaCache(string key)
        {
            if (isDogodekServiceAreaCacheFirstRun)
            {
                isDogodekServiceAreaCacheFirstRun = false;

                try
                {
                    var db = database;
                    await createTableTaskDogodekServiceAreaCache;

                    // clean-up of records older than 7 days
                    var timeFilter = DateTime.UtcNow.Subtract(TimeSpan.FromDays(7d));

                    db.GetConnection()
                        .CreateCommand("DELETE FROM DogodekServiceAreaCache WHERE Timestamp < ?", timeFilter)
                        .ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    logger.Error(exc, "Error performing database DogodekServiceAreaCache cleanup!");
                }
            }

            try
            {
                var db = database;
                await createTableTaskDogodekServiceAreaCache;

                // Looks up by the Key primary key; yields null when missing or on error.
                return await db.FindAsync<DogodekServiceAreaCache>(key);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Error in GetDogodekServiceAreaCache key={0}", key);
            }

            return null;
        }

        #endregion
    }
}
