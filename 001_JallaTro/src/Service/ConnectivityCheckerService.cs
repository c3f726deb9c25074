/*
 * Every 5 seconds, and each time a DebugPosition message arrives, this checks whether a GPS
 * position came in within the last 30 seconds and whether the device has internet access, then
 * publishes the result as a MessageConnectivity on the event aggregator. A received position is
 * stored as the latest one before that check runs. Nothing is published until Enable is called.
 * Disable stops the timer and makes any later check return without publishing.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using NLog;
using JallaTro.EventAggregatorMessage;
using Lanvatec.AppXam.SensorLibrary.DTO;
using Plugin.Geolocator.Abstractions;

namespace JallaTro.Service
{
    public class ConnectivityCheckerService :
        IHandle<DebugPosition>
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;

        // Check every 5s
        private readonly TimeSpan connectivityTimerInterval = TimeSpan.FromSeconds(5);
        private bool connectionCheckEnabled;
        private readonly Timer connectivityTimer;

        // We will consider GPS enabled and give him time to collect first position
        private readonly TimeSpan GPSLocationTimeThreshold = TimeSpan.FromSeconds(30);
        private DebugPosition currLoc;

        public ConnectivityCheckerService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);

            // The timer is created with infinite due time and period, so the callback does not run
            // until Enable reschedules it.
            connectivityTimer = new Timer((s) =>
            {
                CheckConnectivity();
            }, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Enable()
        {
            connectionCheckEnabled = true;
            // The first tick comes 5 seconds after enabling, then every 5 seconds.
            connectivityTimer.Change(connectivityTimerInterval, connectivityTimerInterval);

            // A both-true status goes out right away, without waiting for the first tick.
            var message = new MessageConnectivity()
            {
                RecentlyGotLocation = true,
                InternetConnected = true
            };

            _eventAggregator.PublishOnBackgroundThread(message);
        }

        public void Disable()
        {
            connectionCheckEnabled = false;
            // The flag cleared above also stops checks started by incoming positions, which do not
            // go through the timer.
            connectivityTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Handle(DebugPosition msg)
        {
            currLoc = msg;
            CheckConnectivity();
        }

        private void CheckConnectivity()
        {
            if (!connectionCheckEnabled)
            {
                return;
            }

            // Is GPS enabled?
            bool recentlyGotLocation = false;
            var now = DateTime.UtcNow;
            // A position counts as recent when its timestamp is under 30 seconds old. One stamped
            // 25 s before now gives true, one 31 s old gives false, and with no position received
            // yet the result is false.
            if (currLoc != null
                && now.Subtract(currLoc.Timestamp.UtcDateTime) < GPSLocationTimeThreshold)
            {
                recentlyGotLocation = true;
            }

            // Is internet enabled?
            var internetConnected = false;

            try
            {
                internetConnected = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
            }
            catch (Exception e)
            {
                // On failure the internet flag stays false, and a message is still published
                // below.
                logger.Error(e, "Error in CheckConnectivity");
            }

            var message = new MessageConnectivity()
            {
                RecentlyGotLocation = recentlyGotLocation,
                InternetConnected = internetConnected
            };
            _eventAggregator.PublishOnBackgroundThread(message);
        }
    }
}
