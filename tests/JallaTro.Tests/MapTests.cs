// Map layer groups (job 7): switching a group hides its layers and is saved for the next start.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using Lanvatec.AppXam.Map.Interfaces;
using Newtonsoft.Json;
using Xunit;

namespace JallaTro.Tests
{
    public class MapTests
    {
        const string Style = @"{ ""version"": 8,
            ""metadata"": { ""persistLayerSettings"": true, ""groups"": [
                { ""id"": ""dogodki"", ""title"": ""group_dt_dogodki"", ""visible"": true, ""uiVisible"": true },
                { ""id"": ""kamere"", ""title"": ""group_dt_kamere"", ""visible"": true, ""uiVisible"": true } ] },
            ""layers"": [
                { ""id"": ""dogodki-ikone"", ""type"": ""symbol"", ""metadata"": { ""groupId"": ""dogodki"" } },
                { ""id"": ""kamere-ikone"", ""type"": ""symbol"", ""metadata"": { ""groupId"": ""kamere"" } } ] }";

        class Layers : ILayersService
        {
            public readonly Dictionary<string, bool> Visible = new Dictionary<string, bool>();
            public void SetLayerVisibility(string id, bool visible) => Visible[id] = visible;
            public void SetGroupsOpacity(IEnumerable<string> ids, float opacity) { }
        }

        [Fact]
        public void HidingAGroupHidesItsLayersAndIsSaved()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var (preferences, getInstance) = (Xamarin.Essentials.Preferences.FilePath, IoC.GetInstance);
            Xamarin.Essentials.Preferences.FilePath = Path.Combine(dir, "preferences.json");
            var layers = new Layers();
            var container = new SimpleContainer();
            container.Instance(container);
            container.Instance<ILayersService>(layers);
            IoC.GetInstance = container.GetInstance;
            try
            {
                var map = new RMapView(new RMapViewOptions("style.json"));
                IRMapViewSharedHandler handler = map;
                handler.ConnectToDatabase(Path.Combine(dir, "mbgl-offline.db"));
                handler.HandleNewStyle(JsonConvert.DeserializeObject<MapboxStyle>(Style));

                map.SetGroupVisibility("dogodki", false);

                Assert.Equal(new Dictionary<string, bool> { ["dogodki-ikone"] = false }, layers.Visible);
                Assert.Equal(new[] { "kamere" }, map.UIGroups.Where(g => g.Visible).Select(g => g.Id));
                var saved = new List<MapboxLayerSettings>();
                for (var i = 0; i < 50 && saved.Count == 0; i++)
                {
                    Thread.Sleep(100);
                    saved = handler.DatabaseService.GetLayersSettings();
                }
                Assert.Equal(new[] { "dogodki-ikone:False", "dogodki:False" }, saved.Select(s => $"{s.Id}:{s.Visible}"));
            }
            finally
            {
                (Xamarin.Essentials.Preferences.FilePath, IoC.GetInstance) = (preferences, getInstance);
            }
        }
    }
}
