// Stand-in for Xamarin.Essentials Preferences: string values kept in a JSON file so they persist between runs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object sync = new object();

        /// <summary>File that holds the values; JALLATRO_DATA_DIR picks its folder, else a folder under the temp dir.</summary>
        public static string FilePath { get; set; } = Path.Combine(
            Environment.GetEnvironmentVariable("JALLATRO_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "jallatro-data"),
            "preferences.json");

        public static string Get(string key, string defaultValue)
        {
            lock (sync)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (sync)
            {
                var values = Load();
                // As on the phone, setting null removes the key.
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Save(values);
            }
        }

        public static void Remove(string key)
        {
            lock (sync)
            {
                var values = Load();
                if (values.Remove(key))
                    Save(values);
            }
        }

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }
}
