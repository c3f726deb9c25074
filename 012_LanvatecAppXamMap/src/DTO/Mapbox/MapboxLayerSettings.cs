/*
 * Holds Json.NET-serialized settings for one Mapbox layer, where a null Visible or Opacity means
 * the value is unset. Combine merges another settings object for the same layer into this one.
 */
using Newtonsoft.Json;
using System;

namespace Lanvatec.AppXam.Map.DTO.Mapbox
{
    public class MapboxLayerSettings
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("visible")]
        public bool? Visible { get; set; }

        [JsonProperty("opacity")]
        public float? Opacity { get; set; }

        /// <summary>
        /// Lets Json.NET create instances; being internal, outside code must pass an id.
        /// </summary>
        [JsonConstructor]
        internal MapboxLayerSettings()
        {

        }

        public MapboxLayerSettings(string id) 
        {
            Id = id;
        }

        public MapboxLayerSettings(string id, bool visible) : this(id)
        {
            Visible = visible;
        }

        public MapboxLayerSettings(string id, float opacity) : this(id)
        {
            Opacity = opacity;
        }

        public void Combine(MapboxLayerSettings settings)
        {
            // Throws when the ids differ.
            if(!Id.Equals(settings.Id))
            {
                throw new Exception($"Cannot combine layers with different '{nameof(Id)}' properties.");
            }

            // Only values the other object sets overwrite; for example, Visible=true and
            // Opacity=0.5 merged with Opacity=0.8 gives Visible=true, Opacity=0.8.
            if(settings.Visible.HasValue)
            {
                Visible = settings.Visible;
            }
            if(settings.Opacity.HasValue)
            {
                Opacity = settings.Opacity;
            }
        }
    }
}
