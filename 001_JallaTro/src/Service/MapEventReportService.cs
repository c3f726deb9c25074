using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Data.DTO.MapEvents;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.AppXam.SignalR;

namespace JallaTro.Service
{
    /// <summary>
    /// Sends the user's traffic event reports, with the current location, to the reports SignalR
    /// hub.
    /// </summary>
    public class MapEventReportService : SignalRClient
    {
        private readonly Settings.Settings _settings;

        public MapEventReportService(Settings.Settings settings)
        {
            _settings = settings;
        }

        /// <summary>Connects with the current user's token; failures are logged and retried by the base.</summary>
        public async Task ConnectSignalR()
        {
            try
            {
                var user = await IoC.Get<AccountService>().GetUser();
                await Connect(_settings.MapEventReportUrl, user?.AccessToken);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in ConnectSignalR");
            }
        }

        public Task DisconnectSignalR()
        {
            return Disconnect();
        }

        /// <summary>Without a known location nothing is sent, as the report has no place.</summary>
        public async Task ReportMapEvent(MapEventReportItem item, ReportRoadDirection direction)
        {
            var location = IoC.Get<SensorService>().GetLastPublishedLocationData();
            if (item == null || location == null)
                return;
            if (!IsConnected)
                await ConnectSignalR();
            await InvokeAsync("ReportMapEvent", new MapEventReportMessage
            {
                Type = item.Type,
                Direction = (int)direction,
                Longitude = location.Longitude,
                Latitude = location.Latitude,
                Bearing = location.Bearing,
                Speed = location.Speed,
                LocationTime = location.Time,
                TimeSent = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            });
        }
    }
}
