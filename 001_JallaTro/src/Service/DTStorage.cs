using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace JallaTro.Service
{
    /// <summary>
    /// Device key/value storage for the signed-in user's tokens and the anonymous user's data;
    /// values are kept as JSON.
    /// </summary>
    public static class DTStorage
    {
        private const string Prefix = "DTStorage.";

        /// <summary>The stored value, or null (default) when the key is absent. Strings come back as stored.</summary>
        public static Task<T> Get<T>(string key)
        {
            var stored = Preferences.Get(Prefix + key, (string)null);
            if (stored == null)
                return Task.FromResult(default(T));
            return Task.FromResult(typeof(T) == typeof(string) ? (T)(object)stored : JsonConvert.DeserializeObject<T>(stored));
        }

        public static Task Save(string key, object value)
        {
            Preferences.Set(Prefix + key, value as string ?? JsonConvert.SerializeObject(value));
            return Task.CompletedTask;
        }

        public static Task Delete(string key)
        {
            Preferences.Remove(Prefix + key);
            return Task.CompletedTask;
        }
    }
}
