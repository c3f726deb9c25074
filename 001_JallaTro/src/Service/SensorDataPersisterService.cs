/*
 * Buffers every location fix and posts batches of up to 30 as PostData<UCUserLocation>, either
 * when the buffer fills or on Disable. It also turns strong acceleration readings into single
 * PostData<UCUserAcceleration> messages. Thresholds come from the latest DTSettings message, and
 * the last fix supplies each acceleration's position and speed. Enable subscribes and then
 * registers and fetches DTSettings through the DataAggregator; Disable unsubscribes and then
 * flushes.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using JallaTro.Data.Types;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.SensorLibrary;

namespace JallaTro.Service
{
    /// <summary>
    /// While enabled, uploads location samples in batches (UCUserLocation) and critical
    /// accelerations (agg.acceleration) through the aggregator.
    /// </summary>
    public class SensorDataPersisterService : IHandle<LocationData>, IHandle<AccelerationData>, IHandle<NewData<DTSettings>>
    {
        private const int BatchSize = 30;
        private readonly IEventAggregator _eventAggregator;
        private readonly Settings.Settings _settings;
        /// <summary>
        /// Guards the buffer. Handle(LocationData) adds under it and Flush swaps in a new list
        /// under it, so each sample lands in exactly one batch.
        /// </summary>
        private readonly object bufferLock = new object();
        private List<UCUserLocData> buffer = new List<UCUserLocData>();
        private DTSettings thresholds = new DTSettings();
        private LocationData lastLocation;
        /// <summary>
        /// MinValue lets the first critical reading pass the interval check.
        /// </summary>
        private DateTime lastAccelerationSent = DateTime.MinValue;

        public SensorDataPersisterService(IEventAggregator eventAggregator, Settings.Settings settings)
        {
            _eventAggregator = eventAggregator;
            _settings = settings;
        }

        /// <summary>Starts listening; the thresholds come from the aggregator's dtsettings.</summary>
        public async void Enable()
        {
            // Exceptions from the awaited registration or fetch escape this async void method and
            // never reach the caller.
            _eventAggregator.Subscribe(this);
            var aggregator = IoC.Get<DataAggregator>();
            await aggregator.FetchNewDataForType(await aggregator.RegisterType<DTSettings>());
        }

        /// <summary>Stops listening and uploads what is buffered.</summary>
        public void Disable()
        {
            _eventAggregator.Unsubscribe(this);
            Flush();
        }

        public void Handle(NewData<DTSettings> message)
        {
            // A null message or a payload of another type keeps the previous thresholds.
            thresholds = message?.Data as DTSettings ?? thresholds;
        }

        public void Handle(LocationData message)
        {
            lastLocation = message;
            bool full;
            lock (bufferLock)
            {
                buffer.Add(ToLocData(message));
                full = buffer.Count >= BatchSize;
            }
            if (full)
                Flush();
        }

        /// <summary>
        /// Sent when the total (or horizontal) acceleration reaches its critical threshold while a recent fix shows
        /// the minimum speed, at most once per accMinSentIntervalMS. Without thresholds from dtsettings nothing is sent.
        /// </summary>
        public void Handle(AccelerationData message)
        {
            // For example, X 3, Y 4, Z 12 give norm 13 and normxy 5.
            var norm = Math.Sqrt(message.X * message.X + message.Y * message.Y + message.Z * message.Z);
            var normxy = Math.Sqrt(message.X * message.X + message.Y * message.Y);
            // The fields are read once into locals, so every check below uses the same thresholds
            // and fix even if other handlers replace them meanwhile.
            var t = thresholds;
            var location = lastLocation;
            if (location == null || !(norm >= t.accCriticalThreshold || normxy >= t.accXYCriticalThreshold))
                return;
            // With the defaults, a fix older than 5000 ms blocks sending, and any speed passes
            // because the minimum is 0.
            if ((DateTimeOffset.UtcNow - location.Time).TotalMilliseconds > (t.accCriticalMaxLastLocationMS ?? 5000) || location.Speed < (t.accMinSpeed ?? 0))
                return;
            // With the default of 10000 ms, a second critical reading 4 s after a sent one is
            // dropped.
            if ((DateTime.UtcNow - lastAccelerationSent).TotalMilliseconds < (t.accMinSentIntervalMS ?? 10000))
                return;
            lastAccelerationSent = DateTime.UtcNow;
            _eventAggregator.PublishOnBackgroundThread(new PostData<UCUserAcceleration>
            {
                Data = new UCUserAcceleration
                {
                    RunId = _settings.RunId,
                    ClientSentTS = DateTimeOffset.UtcNow,
                    position = ToLocData(location),
                    acceleration = new UCUserAccData { x = message.X, y = message.Y, z = message.Z, timestamp = message.X_TimeStamp, aligned = true, norm = norm, normxy = normxy }
                }
            });
        }

        private void Flush()
        {
            List<UCUserLocData> data;
            lock (bufferLock)
            {
                data = buffer;
                buffer = new List<UCUserLocData>();
            }
            // An empty buffer posts nothing, so a Disable right after a full batch sends no empty
            // batch.
            if (data.Count > 0)
                _eventAggregator.PublishOnBackgroundThread(new PostData<UCUserLocation>
                {
                    Data = new UCUserLocation { RunId = _settings.RunId, ClientSentTS = DateTimeOffset.UtcNow, Data = data }
                });
        }

        /// <summary>
        /// ClientTS is the time of conversion; timestamp carries the fix's own time.
        /// </summary>
        private static UCUserLocData ToLocData(LocationData l) => new UCUserLocData
        {
            ClientTS = DateTime.UtcNow,
            latitude = l.Latitude,
            longitude = l.Longitude,
            accuracy = l.Accuracy,
            altitude = l.Altitude,
            altitudeAccuracy = l.AltitudeAccuracy,
            heading = l.Bearing,
            speed = l.Speed,
            timestamp = l.Time
        };
    }
}
